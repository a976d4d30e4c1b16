/*
 * Serializable enemy data. speed is the seconds between actions, action card 0 is the basic
 * attack, and any later cards are specials.
 */
using UnityEngine; 
using System.Collections.Generic;

[System.Serializable]
public class Enemy  
{
    public string     name = "EnemyName";
    public Sprite     sprite;
    public int        health = 10;
    public float      speed = 2;
    public List<ActionCard> actionCard;

    public bool canHeal;
    public int healAmount = 5;
 
}
