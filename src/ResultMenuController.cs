/*
 * Freezes the game and shows the result panel when the linked HpUI reports zero health or
 * ShowResult is called. It then handles that panel's buttons: replay through LevelManager, a
 * settings panel swapped in for the result panel, a faded return to the main scene, and quit. The
 * shown flag keeps the panel from opening again until HideResult clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ResultMenuController : MonoBehaviour
{
    [SerializeField] private GameObject settingsPanel;
    [SerializeField] private GameObject resultPanel;
    [SerializeField] private Button StopBtn;

    [SerializeField] private HpUI hpUI;
    private bool shown = false;
    
    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable ties the handler to this object being
    /// active, so a disabled menu no longer reacts to health reaching zero.
    /// </summary>
    private void OnEnable()
    {
        if (hpUI != null)
            hpUI.OnHpZero += HandleHpZero;
    }
    private void OnDisable()
    {
        if (hpUI != null)
            hpUI.OnHpZero -= HandleHpZero;
    }

    private void HandleHpZero()
    {
        ShowResult();
    }

    // 外部可直接触发结束面板（例如胜利）
    public void ShowResult()
    {
        // Repeated calls, such as a win and a zero-health event in one run, open the panel and
        // stop time only once.
        if (shown) return;
        shown = true;

        if (resultPanel != null) resultPanel.SetActive(true);
        if (StopBtn != null) StopBtn.interactable = false;
        Time.timeScale = 0f;
    }

    private void HideResult()
    {
        if (resultPanel != null) resultPanel.SetActive(false);
        if (StopBtn != null) StopBtn.interactable = true;
        shown = false;
        Time.timeScale = 1f;
    }
    
    // ResultPanel buttons
    public void OnClickReplay()
    {
        // Hiding first restores timeScale to 1 before the restart, even when LevelManager turns
        // out to be missing.
        HideResult();
        if (LevelManager.Instance == null)
        {
            Debug.LogError("LevelManager 没有初始化");
            return;
        }

        LevelManager.Instance.RestartLevel();
    }

    public void OnClickSettings()
    {
        if (settingsPanel == null) { Debug.LogWarning("settingsPanel 没绑定"); return; }
        settingsPanel.SetActive(true);
        // Time stays frozen while settings are open; OnClickCloseSettings brings the result panel
        // back.
        if (resultPanel != null) resultPanel.SetActive(false);
    }

    // SettingsPanel close button
    public void OnClickCloseSettings()
    {
        if (settingsPanel != null) settingsPanel.SetActive(false);
        if (resultPanel != null) resultPanel.SetActive(true);
    }

    public void OnClickReturn()
    {
        string targetScene = "StartMenu";
        if (LevelManager.Instance != null && !string.IsNullOrEmpty(LevelManager.Instance.MainSceneName))
            targetScene = LevelManager.Instance.MainSceneName;
        // Time is restored before leaving, so the next level does not start frozen.
        Time.timeScale = 1f;
        if (ScreenEffectManager.Instance != null)
        {
            ScreenEffectManager.Instance.FadeOut(0.6f, () =>
            {
                SceneManager.LoadScene(targetScene);
            });
        }
        else
        {
            SceneManager.LoadScene(targetScene);
        }
    }

    public void OnClickExit()
    {
        Debug.Log("Exit Game");

            Application.Quit();
    }

}
