/*
 * Shows the end screen. DisplayGameOver picks a title for victory or death, compares the
 * ScoreManager total with the highscore kept in PlayerPrefs, and lists the parts that make up the
 * score.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameOverManager : MonoBehaviour
{
    ScoreManager scoreManager;
    public Text title;
    public Text scoreText;
    public Text scoreDetailText;

    private void Awake()
    {
        scoreManager = FindObjectOfType<ScoreManager>();
    }

    public void DisplayGameOver(bool victorious)
    {
        gameObject.SetActive(true);

        if (victorious)
        {
            title.text = "You reach the bottom of the cave, you should feel victorious but just realize how empty you are...";
        }
        else
        {
            title.text = "So close, yet so dead...";
        }

        int score = scoreManager.GetScore();

        // GetInt returns 0 when no highscore is stored yet. A score equal to the record does not
        // replace it.
        if (score > PlayerPrefs.GetInt("score"))
        {
            PlayerPrefs.SetInt("score", score);
            scoreText.text = "New Highscore: " + score + " !";
        }
        else
        {
            scoreText.text = "Score: " + score + "\nHighscore: " + PlayerPrefs.GetInt("score");
        }
        
        // These weights mirror ScoreManager.GetScore, so a change there must be matched here.
        scoreDetailText.text = "Enemies fought: " + scoreManager.combatCount + " x 50" + "\n" +
                               "Treasures found: " + scoreManager.treasureCount + " x 50" + "\n" +
                               "Boss defeated: " + scoreManager.bossCount + " x 100" + "\n" +
                               "Damage dealt: " + scoreManager.damageCount + "\n" +
                               "Victorious:" + (scoreManager.victory ? "200" : "nope, you are pretty dead");

    }

    public void LoadScene(string name)
    { 

        // Loads a scene by name, so a UI button can call it.
        SceneManager.LoadScene(name);
    }

}
