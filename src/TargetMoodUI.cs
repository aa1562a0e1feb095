using UnityEngine;
using TMPro;

public class TargetMoodUI : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI moodText;
    [SerializeField] private string format = "{0}";

    /// <summary>
    /// Starts at the enum's default value, so setting that mood first leaves the text unchanged.
    /// </summary>
    private FaceMood lastDisplayed;

    public void SetTargetMood(FaceMood mood)
    {
        if (moodText != null && mood != lastDisplayed)
        {
            moodText.text = string.Format(format, mood.ToString());
            lastDisplayed = mood;
        }
    }
}
