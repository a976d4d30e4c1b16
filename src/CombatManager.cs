/*
 * Starts, pauses and ends fights by switching the enemy, the player's hand and the grid together.
 * Fights begin from LevelManager.SelectNode. EndCombat and GameOver pause everything before
 * handing control back to LevelManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CombatManager : MonoBehaviour
{
    public bool paused;
    public EnemyManager enemyManager;
    public EnemyCollection fullEnemyCollection;
    public EnemyCollection fullBossCollection;
    public Enemy finalBoss;

    public ActionManager actionManager;
    public GridManager gridManager;
    public LevelManager levelManager;
  
    

    public void StartCombat()
    {
        enemyManager.SetEnemy(fullEnemyCollection.enemies[Random.Range(0, fullEnemyCollection.enemies.Count)]);
        ResumeCombat();
    }

    public void StartBossFight()
    {
        // SelectNode has already advanced levelColumnPos. On the final level with 3 columns, it
        // equals 3 here, and the final boss is chosen.
        if (levelManager.levels.Count -1 == levelManager.currentlevel && levelManager.levelColumnPos ==  levelManager.levels[levelManager.currentlevel].columnCount)
        {
             enemyManager.SetEnemy(finalBoss);
        }
        else
         enemyManager.SetEnemy(fullBossCollection.enemies[Random.Range(0, fullBossCollection.enemies.Count)]);
        

        ResumeCombat();

        if (TutorialManager.tutorialMode)
        {
            TutorialManager.StaticValidStep(9);
        }

    }

    public void PauseCombat()
    {
        // Pausing sets every part: the hand is cleared and its redraw disarmed, the grid timers
        // freeze, and the enemy stops acting.
        paused = true;
        actionManager.Stop();
        gridManager.Stop();
        enemyManager.pause = true;
    }

    public void ResumeCombat()
    {
        paused = false;
        enemyManager.pause = false;
        // Play draws a new hand at once.
        actionManager.Play();
        gridManager.Play();
    }

    public void EndCombat()
    {
        PauseCombat();
        levelManager.ResolveNode();
    }

    public void GameOver()
    {
        PauseCombat();
        levelManager.GameOver();
    }

    IEnumerator Start_In_5()
    {
        yield return new WaitForSeconds(5);
        StartCombat();
    }
}
