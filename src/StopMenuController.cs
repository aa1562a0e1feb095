/*
 * Pause menu driven by a stop button or Esc: pausing sets timeScale to 0 and shows the stop panel,
 * and resuming restores 1 and hides both panels. The settings panel replaces the stop panel while
 * open, and Esc backs out of settings before it toggles pause. Replay, Return and Exit reset time
 * and the paused flag before leaving, and Return fades out before it loads the main scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public class StopMenuController : MonoBehaviour
{
    [SerializeField] private GameObject stopPanel;          // StopPanel
    [SerializeField] private GameObject settingsPanel;      // SettingsPanel (inside StopPanel)

    [SerializeField] private bool allowEscToggle = true;

    /// <summary>
    /// isPaused tracks whether this menu set timeScale to 0; TogglePause reads this flag rather
    /// than timeScale, so pauses made by other scripts do not count.
    /// </summary>
    private bool isPaused = false;

    private void Awake()
    {
        // Find searches only direct children, so this fallback works only when StopPanel sits
        // right under this object.
        if (stopPanel == null)
            stopPanel = transform.Find("StopPanel")?.gameObject;

        if (stopPanel != null) stopPanel.SetActive(false);
        if (settingsPanel != null) settingsPanel.SetActive(false);
    }

    private void Update()
    {
        if (!allowEscToggle) return;
        // Keyboard.current is null when no keyboard is present, and Esc handling is then skipped.
        if (Keyboard.current == null) return;

        if (Keyboard.current.escapeKey.wasPressedThisFrame)
        {
            if (settingsPanel != null && settingsPanel.activeSelf)
                CloseSettings();
            else
                TogglePause();
        }
    }

    // StopButton onClick
    public void OnClickStopButton()
    {
        TogglePause();
    }

    public void TogglePause()
    {
        if (isPaused) Resume();
        else Pause();
    }

    public void Pause()
    {
        isPaused = true;
        Time.timeScale = 0f;
        if (stopPanel != null) stopPanel.SetActive(true);
        if (settingsPanel != null) settingsPanel.SetActive(false);
    }

    public void Resume()
    {
        isPaused = false;
        Time.timeScale = 1f;
        if (stopPanel != null) stopPanel.SetActive(false);
        if (settingsPanel != null) settingsPanel.SetActive(false);
    }

    // =========================
    // StopPanel buttons
    // =========================
    public void OnClickContinue()
    {
        Resume();
    }

    public void OnClickSettings()
    {
        // The game stays paused while settings are shown; closing them returns to the stop panel.
        if (stopPanel != null) stopPanel.SetActive(false);
        if (settingsPanel != null) settingsPanel.SetActive(true);
    }

    // =========================
    // SettingsPanel close button
    // =========================
    public void OnClickCloseSettings()
    {
        CloseSettings();
    }

    private void CloseSettings()
    {
        if (settingsPanel != null) settingsPanel.SetActive(false);
        if (stopPanel != null) stopPanel.SetActive(true);
    }

    // =========================
    // Replay / Return / Exit
    // =========================
    public void OnClickReplay()
    {
        Time.timeScale = 1f;
        isPaused = false;

        if (stopPanel != null) stopPanel.SetActive(false);
        if (settingsPanel != null) settingsPanel.SetActive(false);

        if (LevelManager.Instance != null)
        {
            LevelManager.Instance.RestartLevel();
        }
        else
        {
            // Without LevelManager the active scene is reloaded by its name.
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
    }

    public void OnClickReturn()
    {
        Time.timeScale = 1f;
        isPaused = false;
        if (stopPanel != null) stopPanel.SetActive(false);
        if (settingsPanel != null) settingsPanel.SetActive(false);
        // Falls back to "StartMenu" only when LevelManager is missing.
        string targetScene = LevelManager.Instance != null ? LevelManager.Instance.MainSceneName : "StartMenu";
        AudioManager.Instance.StopMusic();
        // Menu music is switched before the fade, so it starts while the screen darkens.
        AudioManager.Instance.PlayMusic("主菜单BGM", true);
        if (ScreenEffectManager.Instance != null)
        {
            ScreenEffectManager.Instance.FadeOut(0.6f, () =>
            {
                // LevelManager values are reset right after the load request, inside the fade
                // callback when a fade runs.
                SceneManager.LoadScene(targetScene);
                if (LevelManager.Instance != null)
                    LevelManager.Instance.ResetValues();
            });
        }
        else
        {
            SceneManager.LoadScene(targetScene);
            if (LevelManager.Instance != null)
                LevelManager.Instance.ResetValues();
        }
    }

    public void OnClickExit()
    {
        Time.timeScale = 1f;
        isPaused = false;
        Application.Quit();
    }
}
