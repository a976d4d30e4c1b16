/*
 * Holds the player's grid of spaces, which is filled by played cards and enemy attacks. AddToGrid
 * puts a card in the first free space and ends the run when no space is free. Clean and Destroy
 * empty spaces again. Play and Stop freeze or release all space timers together.
 */
using System.Collections.Generic;
using UnityEngine;

public class GridManager : MonoBehaviour
{
    public bool stop = false;

    public List<GridSpace> gridSpace = new List<GridSpace>();

    public void Play()
    {
        stop = false;
        foreach (GridSpace gs in gridSpace)
        {
            gs.freeze = stop;
        }
    }

    public void Stop()
    {
        stop = true;
        foreach (GridSpace gs in gridSpace)
        {
            gs.freeze = stop;
        }
    }

    public void AddToGrid(ActionCard card)
    {
        // A stopped grid accepts nothing, so no card can end a paused run.
        if (stop) return;

        if (TutorialManager.tutorialMode)
        {
            if (card.type == cardType.special && card.specialAction == cardSpecialActions.antidote)
            {
                TutorialManager.StaticValidStep(7);
            }
        }

        // Spaces fill in list order. With every space already occupied, the loop finds none and
        // GameOver is called.
        foreach (GridSpace space in gridSpace)
        {
            if (!space.occupied)
            {
                space.AddAction(card);
                return;
            }
        }

        FindObjectOfType<CombatManager>().GameOver();
    }

    public void Clean(int spaceToClean)
    {
        // Each pass exhausts the first occupied space. Asking for 3 with only 1 occupied clears
        // that one, and the later passes do nothing.
        for (int i = 0; i < spaceToClean; i++)
        {
            foreach (GridSpace space in gridSpace)
            {
                if (space.occupied)
                {
                    space.ExhaustCard();
                    break;
                }
            }
        }
    }

    public void Destroy(int spaceToDestroy, cardSpecialActions typeToClear)
    {
        for (int i = 0; i < spaceToDestroy; i++)
        {
            foreach (GridSpace space in gridSpace)
            {
                if (space.occupied && space.actionCard.specialAction == typeToClear)
                {
                    // Destroyed cards are not put back into the deck.
                    space.ExhaustCard(true);
                    break;
                }
            }
        }
    }
}
