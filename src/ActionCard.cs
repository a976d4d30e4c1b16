/*
 * Serializable data for one card: its look, type, power, special action and the seconds it stays
 * on the grid after play.
 */
using UnityEngine;

[System.Serializable]
public class ActionCard
{
    public Sprite icon;
    public string name = "CardName";
    public string description = "Do 3 Dmg";
    public cardType type;
    public int power = 3;
    public float cardExhaustDuration = 2;
    public cardSpecialActions specialAction = cardSpecialActions.none;
}
