/*
 * Runs the tutorial as a step counter kept in static fields, so the mode set before loading the
 * Game scene survives the load. Each ValidStep call advances or sets the step, and TutorialStep
 * then opens the matching text window, starts the level, or pauses and resumes combat. The poison
 * and boss explanations show only once. After both have been seen and the step passes 5, tutorial
 * mode turns off.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour
{
    /// <summary>
    /// These are static so StartTutorial's value is still there when Start runs in the newly loaded
    /// scene.
    /// </summary>
    public static       bool tutorialMode = false;
    public static       int tutorialStep = 0;

    public              GameObject tutorialWindow;
    public              Text tutorialText;
    public              List<Text>    tutorialStepTexts = new List<Text>();
    public              Button      validationButton;

    bool                poisonTutorial;
    bool                bossTutorial;

    LevelManager levelManager;
    CombatManager combatManager;

    void Awake()
    {
        levelManager = FindObjectOfType<LevelManager>();
        combatManager = FindObjectOfType<CombatManager>();
    }

    void Start()
    {
        // 999 matches no list index, so every step text is hidden.
        SelectText(999);
        if (tutorialWindow)
            tutorialWindow.SetActive(false);
        // Only a scene with a LevelManager begins the tutorial, at step 0.
        if (levelManager && tutorialMode)
        {
            tutorialStep = 0;
            TutorialStep();
        }
    }

    public void         StartTutorial()
    {
        tutorialMode = true;
        SceneManager.LoadScene("Game");
    }

    public void         TutorialStep()
    {
        // Once both explanations have been seen, any step above 5 ends tutorial mode without
        // acting.
        if (poisonTutorial && bossTutorial && tutorialStep > 5)
        {
            tutorialMode = false;
            return;
        }
        // From step 5 on, text ids lag the step number: step 5 shows text 4, step 7 shows text 5
        // and step 9 shows text 6. Step 2 starts the level with no window.
        switch (tutorialStep)
        {
            case 0:
                tutorialWindow.SetActive(true);
                SelectText(0);
                break;
            case 1:
                tutorialWindow.SetActive(true);
                SelectText(1);
                break;
            case 2:
                levelManager.StartLevel();
                break;
            case 3:
                tutorialWindow.SetActive(true);
                SelectText(3);
                break;
            case 4:
                if (combatManager.paused)
                    combatManager.ResumeCombat();
                break;
            case 5:
                tutorialWindow.SetActive(true);
                SelectText(4);
                combatManager.PauseCombat();
                break;
            case 6:
                if (combatManager.paused)
                    combatManager.ResumeCombat();
                break;
            case 7:
                // If the poison text was already seen, the step passes without pausing.
                if (!poisonTutorial)
                {
                    tutorialWindow.SetActive(true);
                    SelectText(5);
                    combatManager.PauseCombat();   
                }
                break;
            case 8:
                // The flag is set on resuming, so a later return to step 7 shows nothing.
                poisonTutorial = true;
                if (combatManager.paused)
                    combatManager.ResumeCombat();
                break;
            case 9:
                if (!bossTutorial)
                {
                    tutorialWindow.SetActive(true);
                    SelectText(6);
                    combatManager.PauseCombat();
                }
                break;
            case 10:
                bossTutorial = true;
                if (combatManager.paused)
                    combatManager.ResumeCombat();
                break;
        }
    }

    public void         ValidStep(int step = -1)
    {
        tutorialWindow.SetActive(false);
        // The default of -1 advances by one. For example, step 3 becomes 4, which resumes combat
        // if it is paused.
        if (step == -1)
            tutorialStep++;
        else
            tutorialStep = step;
        TutorialStep();
    }

    public static void  StaticValidStep(int step = -1)
    {
        // Lets other code move the tutorial on without a reference, but it needs a TutorialManager
        // in the scene.
        FindObjectOfType<TutorialManager>().ValidStep(step);
    }

    public void         Quit()
    {
        Application.Quit();
    }

    public void         SelectText(int id)
    {
        // Null entries are skipped. An id outside the list hides every text.
        for (int i = 0; i < tutorialStepTexts.Count; i++)
        {
            if (tutorialStepTexts[i])
            {
                if (i != id)
                    tutorialStepTexts[i].gameObject.SetActive(false);
                else
                    tutorialStepTexts[i].gameObject.SetActive(true);
            }
        }
    }
}
