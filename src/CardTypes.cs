using UnityEngine;
using UnityEngine.UI;

public enum cardType                ///Type de carte attaque - healing - special - degat personnel
{
    attack,
    heal,
    special,
    damage
}

public enum cardSpecialActions      ///type de carte lorsque carte de type special
{
    /// <summary>
    /// First member, so it is the default for non-special cards.
    /// </summary>
    none,
    doubleAttack,
    doubleHeal,
    stun,
    cancelAttack,
    antidote,
}
