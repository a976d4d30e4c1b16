/*
 * Asset holding a list of cards, used for the full pool and the runtime deck.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu]
public class CardCollection : ScriptableObject
{
    public List<ActionCard> cards = new List<ActionCard>();
}
