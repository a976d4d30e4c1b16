/*
 * Fills a card button's visuals from an ActionCard. It sets a color per type, the icon, the name
 * and the exhaust time. It also builds the description, replacing its '$' placeholder with the
 * card's power, and adds the boosted value when the manager holds a multiplier above 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class Card : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void SetCard(ActionCard card, ActionManager manager)
    {
        // Example: 'Do $ Dmg' with power 3 becomes 'Do 3 Dmg'.
        string description = card.description.Replace("$", card.power.ToString());

        switch (card.type)
        {
            case cardType.attack:
                GetComponent<Image>().color = new Color(.76f, .16f, .05f);
                if (manager.attackMultiplier > 1)
                {
                    // With attack multiplier 2 this gives 'Do 3(<color=#FFCF33FF>6</color>) Dmg',
                    // where the rich-text color marks the boosted damage.
                    description = card.description.Replace("$", card.power + "(<color=#FFCF33FF>" + (card.power * manager.attackMultiplier )+ "</color>)");
                }
                break;
            case cardType.heal:
                GetComponent<Image>().color = new Color(.25f, .56f, .17f);
                // An antidote does not use the heal boost, so its value is shown as it is.
                if (manager.healMultiplier > 1 && card.specialAction != cardSpecialActions.antidote)
                {
                    description = card.description.Replace("$", card.power + "(<color=#FFCF33FF>" + (card.power * manager.healMultiplier) + "</color>)");
                }
                break;
            case cardType.special:
                GetComponent<Image>().color = new Color(.21f, .4f, .66f);
                break;
            
        }

        // Children are looked up by these exact paths, so the prefab needs Icon, Description, Name
        // and Timer/TimerText.
        transform.Find("Icon").GetComponent<Image>().sprite = card.icon;
        transform.Find("Description").GetComponent<Text>().text = description;
        transform.Find("Name").GetComponent<Text>().text = card.name;
        transform.Find("Timer/TimerText").GetComponent<Text>().text = card.cardExhaustDuration.ToString();

    }
}
