/*
 * Owns the player's deck. Start builds a fresh runtime CardCollection from fixed entries of the
 * full collection, so the asset itself is left unchanged. DrawCards takes random cards out of that
 * collection, and PutInDeck adds cards back, with each return playing a scale pulse on the deck
 * object. Update shows the deck size every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CardManager : MonoBehaviour
{
    public CardCollection fullCardCollection;
    public CardCollection playerCardCollection;
    public Text cardCount;
    public Transform deck;

    private void Start()
    {
        playerCardCollection = ScriptableObject.CreateInstance<CardCollection>();

        // Indices up to 9 are read, so the full collection needs at least ten cards. A repeated
        // index adds the same ActionCard object twice.
        playerCardCollection.cards.Add(fullCardCollection.cards[0]);
        playerCardCollection.cards.Add(fullCardCollection.cards[0]);
        playerCardCollection.cards.Add(fullCardCollection.cards[2]);
        playerCardCollection.cards.Add(fullCardCollection.cards[3]);
        playerCardCollection.cards.Add(fullCardCollection.cards[3]);
        playerCardCollection.cards.Add(fullCardCollection.cards[8]);
        playerCardCollection.cards.Add(fullCardCollection.cards[9]);
        playerCardCollection.cards.Add(fullCardCollection.cards[6]);
        playerCardCollection.cards.Add(fullCardCollection.cards[6]);
        playerCardCollection.cards.Add(fullCardCollection.cards[4]);
    }

    void Update()
    {
        cardCount.text = playerCardCollection.cards.Count.ToString();
    }

    public List<ActionCard> DrawCards(int cardNumber)
    {
        List<ActionCard> drawedCards = new List<ActionCard>();
        for (int i = 0; i < cardNumber; i++)
        {
            // When the deck runs out, fewer cards are returned: asking for 3 from a 2-card deck
            // yields 2.
            if (playerCardCollection.cards.Count > 0)
            {
                // The integer Random.Range excludes its upper bound, so any index in the deck can
                // be picked. Removing the card afterwards means no card is drawn twice.
                int cardId = Random.Range(0, playerCardCollection.cards.Count);
                drawedCards.Add(playerCardCollection.cards[cardId]);
                playerCardCollection.cards.RemoveAt(cardId);
            }
        }

        return drawedCards;
    }

    public void PutInDeck(List<ActionCard> cards)
    {
        foreach (ActionCard card in cards)
        {
            PutInDeck(card);
        }
    }

    public void PutInDeck(ActionCard card)
    {
        // Each returned card starts its own pulse, so returning a hand of three starts three.
        StartCoroutine(Deck_Animation());
        playerCardCollection.cards.Add(card);
    }

    IEnumerator Deck_Animation()
    {
        // The scale goes from 1 down to 0.75, up to 1.35, then back to 1, changing by 5 units per
        // second of frame time.
        float time = 1;
        while (time > 0.75f)
        {
            deck.localScale = Vector3.one * time;
            time -= Time.deltaTime * 5;
            yield return new WaitForSeconds(Time.deltaTime);
        }

        while (time < 1.35f)
        {
            deck.localScale = Vector3.one * time;
            time += Time.deltaTime * 5;
            yield return new WaitForSeconds(Time.deltaTime / 3);
        }

        while (time > 1)
        {
            deck.localScale = Vector3.one * time;
            time -= Time.deltaTime * 5;
            yield return new WaitForSeconds(Time.deltaTime / 5);
        }

        // Snaps to exactly 1, because the last step can stop below it.
        deck.localScale = Vector3.one;
    }

}
