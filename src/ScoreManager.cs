/*
 * Counts fights, bosses, treasures, damage and victory during a run, and GetScore weights them
 * into one number.
 */
using UnityEngine;

public class ScoreManager : MonoBehaviour
{
    public int       combatCount   = 0;
    public int       bossCount     = 0;
    public int       treasureCount = 0;
    public int       damageCount   = 0;
    public bool      victory       = false;

    public void AddCombat()
    {
        combatCount++;
    }

    public void AddTreasure()
    {
        treasureCount++;
    }

    public void AddBoss()
    {
        bossCount++;
    }

    public void AddDamage(int damage)
    {
        damageCount += damage;
    }

    public void Victory()
    {
        victory = true;
    }

    public int GetScore()
    {
        // Example: 40 damage, 3 fights, 1 boss, 1 treasure and a win give 40+150+100+50+200 = 540.
        return damageCount + (combatCount * 50) + (bossCount * 100) + (treasureCount * 50) + (victory ? 200 : 0);
    }

}
