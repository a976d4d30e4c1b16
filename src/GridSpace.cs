/*
 * One grid cell. AddAction fills it with a card and sets its slider to the card's exhaust time in
 * seconds. Update counts that down unless the cell is frozen, and ExhaustCard empties it. Cards
 * other than damage cards go back to the player's deck, unless destroy is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class GridSpace : MonoBehaviour
{
    public bool freeze = false;
    public bool occupied;
    public Image icon;
    public Slider slider;
    public ActionCard actionCard            = null;
    public GameDescription gameDescription;
    
    public void AddAction(ActionCard card)
    {
        occupied = true;
        icon.enabled = true;
        icon.sprite = card.icon;

        // Damage cards and antidote specials are tinted red, and all others show with no tint.
        if(card.type == cardType.damage || (card.type == cardType.special && card.specialAction == cardSpecialActions.antidote))
        {
            icon.color = new Color(.6f, .1f, .1f);
        }
        else
        {
            icon.color = Color.white;
        }
        
        actionCard = card;
        slider.maxValue = card.cardExhaustDuration;
        // Example: an exhaust duration of 2 empties the space after 2 unfrozen seconds.
        slider.value = slider.maxValue;

        if (gameDescription)
        {
            gameDescription.enabled = true;
            gameDescription.description = card.name;
        }

    }

    public void ExhaustCard(bool destroy = false)
    {
        // Damage cards are not returned, so they simply leave play once exhausted.
        if (!destroy && actionCard.type != cardType.damage)
        {
            FindObjectOfType<CardManager>().PutInDeck(actionCard);
        }
       
        occupied     = false;
        icon.enabled = false;
        slider.value = 0;
        actionCard   = null;

        if (gameDescription)
        {
            // A disabled component gets no pointer exit, so a tooltip still showing this space is
            // hidden first.
            if (gameDescription.descriptionObject.transform.position == gameDescription.transform.position)
                gameDescription.OnPointerExit(null);
            gameDescription.enabled = false;
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (freeze) return;

        if (occupied)
        {
            if (slider.value > 0)
            {
                slider.value -= Time.deltaTime;
            }
            else
            {
                ExhaustCard();
            }
        }
    }
}
