/*
 * Enables level buttons up to the highest index LevelManager reports as unlocked, refreshing one
 * frame after the panel is enabled; clicks pass the index on to LevelManager.LoadLevel.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectUI : MonoBehaviour
{
    [SerializeField] private Button[] levelButtons;

    private Coroutine refreshCo;

    private void OnEnable()
    {
        // Restarting the coroutine here keeps only one pending refresh when the panel is toggled
        // quickly.
        if (refreshCo != null) StopCoroutine(refreshCo);
        refreshCo = StartCoroutine(RefreshNextFrame());
    }

    private void OnDisable()
    {
        if (refreshCo != null)
        {
            StopCoroutine(refreshCo);
            refreshCo = null;
        }
    }

    private IEnumerator RefreshNextFrame()
    {
        yield return null;
        RefreshButtons();
    }

    public void RefreshButtons()
    {
        if (LevelManager.Instance == null)
        {
            ApplyInteractable(0);
            return;
        }

        ApplyInteractable(LevelManager.Instance.HighestUnlockedIndex);
    }

    private void ApplyInteractable(int unlockedIndex)
    {
        if (levelButtons == null) return;

        for (int i = 0; i < levelButtons.Length; i++)
        {
            if (levelButtons[i] == null) continue;
            // Unlocked index 2 enables buttons 0, 1 and 2; without a LevelManager only button 0 is
            // enabled.
            levelButtons[i].interactable = i <= unlockedIndex;
        }
    }

    public void OnClickLevel(int levelIndex)
    {
        if (LevelManager.Instance == null) return;
        LevelManager.Instance.LoadLevel(levelIndex);
    }
}
