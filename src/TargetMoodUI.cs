using UnityEngine;
using TMPro;

public class TargetMoodUI : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI moodText;
    [SerializeField] private string format = "{0}";

    /// <summary>
    /// Starts empty so the first mood is always written.
    /// </summary>
    private FaceMood? lastDisplayed;

    public void SetTargetMood(FaceMood mood)
    {
        if (moodText != null && mood != lastDisplayed)
        {
            moodText.text = string.Format(format, mood.ToString());
            lastDisplayed = mood;
        }
    }
}
