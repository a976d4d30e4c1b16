/*
 * Offers a treasure reward by showing three random cards from the full collection; clicking one
 * adds it to the deck, hides the panel and tells the level manager to resolve the node.
 */
using UnityEngine;
using UnityEngine.UI;

public class TreasureManager : MonoBehaviour
{
    ActionManager         actionManager;
    CardManager           cardManager;
    LevelManager          levelManager;
    public Transform      actionCardsView;

    void Awake()
    {
        actionManager   = FindObjectOfType<ActionManager>();
        // The ActionManager's object must also carry the CardManager.
        cardManager     = actionManager.GetComponent<CardManager>();
        levelManager    = FindObjectOfType<LevelManager>();
    }

    void Update()
    {
        
    }
    public void         DisplayTreasure()
    {
        // Clears the previous offer so repeated calls don't stack cards.
        foreach (Transform child in actionCardsView)
            Destroy(child.gameObject);
        gameObject.SetActive(true);
        for (int i = 0; i < 3; i++)
        {
            GameObject newCard = Instantiate(actionManager.cardPrefab, actionCardsView);
            // The integer Random.Range excludes its maximum, so the index stays within the list;
            // the same card can appear twice.
            ActionCard card = cardManager.fullCardCollection.cards[Random.Range(0, cardManager.fullCardCollection.cards.Count)];
            newCard.GetComponent<Card>().SetCard(card, actionManager);
            // The delegate captures this iteration's card, so each button adds its own card.
            newCard.GetComponent<Button>().onClick.AddListener(delegate { GetCard(card); });
        }
    }
    public void         GetCard(ActionCard card)
    {
        cardManager.PutInDeck(card);
        // The panel is hidden before ResolveNode moves the level on.
        gameObject.SetActive(false);
        levelManager.ResolveNode();
    }
}
