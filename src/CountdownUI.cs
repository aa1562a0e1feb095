/*
 * Shows the remaining seconds rounded up and pulses this object's scale within each second. The
 * text is rewritten only when the shown number changes.
 */
using UnityEngine;
using TMPro;

public class CountdownUI : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI countdownText;
    [SerializeField] private string format = "{0}";
    
    private float lastDisplayed = -1f;

    public void SetRemainingTime(float seconds)
    {
        int display = Mathf.CeilToInt(seconds);
        
        // Scale is the gap up to the rounded-up value: 2.3 s shows 3 at scale 0.7, and 2.0 s shows
        // 2 at scale 0.
        float scale = Mathf.Lerp(0f, 1f, display - seconds);
        transform.localScale = new Vector3(scale, scale, scale);
        
        if (display < 0)
        {
            display = 0;
        }

        if (countdownText != null && display != lastDisplayed)
        {
            lastDisplayed = display;
            countdownText.text = string.Format(format, display);
        }
    }
}
