/*
 * Writes the score into a text field through a format string and skips the write when the value
 * has not changed since the last one.
 */
using UnityEngine;
using TMPro;

public class ScoreUI : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI scoreText;
    [SerializeField] private string format = "{0}";

    private int lastDisplayed = -1;

    public void SetScore(int score)
    {
        if (scoreText != null && score != lastDisplayed)
        {
            lastDisplayed = score;
            scoreText.text = string.Format(format, score);
        }
    }
}
