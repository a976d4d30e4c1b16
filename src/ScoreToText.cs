using UnityEngine;
using UnityEngine.UI;

public class ScoreToText : MonoBehaviour
{
    public Text scoreDisplay;
    public string text = string.Empty;

    // Start is called before the first frame update
    void Start()
    {
        if (scoreDisplay)
        {
            // An unset "score" key reads as zero, appended after the prefix text.
            scoreDisplay.text = text + PlayerPrefs.GetInt("score").ToString();
        }
    }
}
