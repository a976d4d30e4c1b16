/*
 * Runs the player's hand during combat. Draw takes cards from the CardManager on the same object
 * into selectedActionCard and spawns one button per card. Clicking a button calls StartAction,
 * which applies the card to the enemy, to the grid or to the stored multipliers. After each play,
 * Clear sends the rest of the hand back to the deck and arms a timed redraw, which Update fires
 * once drawDelay has passed. Stop disarms that redraw, so a paused combat draws nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ActionManager : MonoBehaviour
{
    public bool readyToDraw;
    float timer = 0;

    [Header("UI")]
    public Transform      selectionView;
    public GameObject     cardPrefab;
    public Text           attackMultText;
    public Text           healthMultText;

    [Header("Enemy")]
    public EnemyManager   target;

    [Header("References")]
    public GridManager        gridManager;
    CardManager               cardManager;
    ScoreManager              scoreManager;

    [Header("Actions")]
    public int                attackMultiplier = 0;
    public int                healMultiplier   = 0;

    [Header("Card Hand")]
    public List<ActionCard>   selectedActionCard = new List<ActionCard>();

    [Header("Draw")]
    public int                cardToDraw = 3;                      
    public float              drawDelay  = 1f;

    void Awake()
    {
        cardManager  = GetComponent<CardManager>();
        scoreManager = FindObjectOfType<ScoreManager>();
    }

    void Update()
    {
        // Time.time must pass the timer set in Clear. readyToDraw is dropped before Draw so that
        // each redraw happens only once.
        if (readyToDraw && Time.time > timer)
        {
            readyToDraw = false;
            Draw();
        }
    }

    public void Play()
    {
        Draw();
    }

    public void Stop()
    {
        // Clear sets readyToDraw, so it has to be turned off afterwards or a paused combat would
        // draw again.
        Clear();
        readyToDraw = false;
    }

    public void Draw()
    {
        selectedActionCard.AddRange(cardManager.DrawCards(cardToDraw));

        //this should only trigure when the player collection is empty
        if (selectedActionCard.Count == 0) Clear();

        foreach (ActionCard card in selectedActionCard)
        {
            GameObject cardButton = Instantiate(cardPrefab, selectionView);
            cardButton.GetComponent<Card>().SetCard(card, this);
            // Each delegate captures its own iteration's card, so every button plays the card it
            // shows.
            cardButton.GetComponent<Button>().onClick.AddListener(delegate { StartAction(card); });
        }

        if (TutorialManager.tutorialMode && TutorialManager.tutorialStep == 4)
        {
            TutorialManager.StaticValidStep(5);
        }
    }

    public void StartAction(ActionCard card)
    {
        switch (card.type)
        {
            case cardType.attack:
                // A multiplier of 0 means no boost. Power 3 deals 3, but after a doubleAttack card
                // of power 2 it deals 6, and then the boost is spent.
                int damage = attackMultiplier == 0 ? card.power : card.power * attackMultiplier;
                target.GetDamage(damage);
                scoreManager.AddDamage(damage);
                attackMultiplier = 0;
                break;
            case cardType.heal:

                if (card.specialAction == cardSpecialActions.antidote)
                {
                    // An antidote empties up to power grid spaces that hold antidote cards, and it
                    // leaves the heal multiplier untouched.
                    gridManager.Destroy(card.power, cardSpecialActions.antidote);
                }
                else
                {
                    // Healing exhausts that many occupied grid spaces from the front. For example,
                    // power 2 with heal multiplier 3 clears up to 6 spaces.
                    int healthGain = healMultiplier == 0 ? card.power : card.power * healMultiplier;
                    gridManager.Clean(healthGain);
                    healMultiplier = 0;
                }
                break;
            case cardType.special:
                switch (card.specialAction)
                {
                    case cardSpecialActions.doubleAttack:
                        // Boosts add up. Two power-2 boosts give x4 until the next attack or heal
                        // uses them.
                        attackMultiplier += card.power;
                        break;
                    case cardSpecialActions.doubleHeal:
                        healMultiplier += card.power;
                        break;
                    case cardSpecialActions.cancelAttack:
                        target.BlockAttack();
                        break;
                    case cardSpecialActions.stun:
                        target.Stun(card.power);
                        break;
                    default:
                        break;
                }

                break;
        }

        // The played card leaves the hand before Clear, so only the unplayed cards go back to the
        // deck.
        selectedActionCard.Remove(card);
        Clear();
        // Every played card also takes a grid space until it exhausts. With the grid full, this
        // ends the run, and it comes after Clear so that the paused combat draws no new hand.
        gridManager.AddToGrid(card);
        // The labels refresh after the play so they show a spent or newly raised multiplier.
        attackMultText.text = "Attack x " + attackMultiplier;
        healthMultText.text = "Health x " + healMultiplier;
    }

    /// <summary>
    /// Destroys every hand button, returns the hand to the deck, and schedules a redraw drawDelay
    /// seconds later.
    /// </summary>
    public void Clear()
    {
        foreach (Transform child in selectionView)
        {   
            Destroy(child.gameObject);
        }

        cardManager.PutInDeck(selectedActionCard);
        selectedActionCard.Clear();
        readyToDraw = true;
        timer = Time.time + drawDelay;

    }
}
