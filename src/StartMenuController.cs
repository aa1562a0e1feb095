/*
 * Switches the start menu between its main, settings and level panels, and on start fades the
 * screen in through ScreenEffectManager when one exists.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartMenuController : MonoBehaviour
{
    [SerializeField] private GameObject mainPanel;
    [SerializeField] private GameObject settingsPanel;
    [SerializeField] private GameObject LevelPanel;

    void Start()
    {
        ShowMain();
        // Lifts the black screen that a Return button's fade-out leaves.
        if (ScreenEffectManager.Instance != null) ScreenEffectManager.Instance.FadeIn();
    }

    public void ShowMain()
    {
        // ShowMain leaves LevelPanel as it is; only OnClickStartGame opens it.
        if (mainPanel!=null) mainPanel.SetActive(true);
        if (settingsPanel!=null) settingsPanel.SetActive(false);
    }

    public void ShowSettings()
    {
        if (mainPanel!=null) mainPanel.SetActive(false);
        if (settingsPanel!=null) settingsPanel.SetActive(true);
    }

    public void OnClickStartGame()
    {
        if (mainPanel!=null) mainPanel.SetActive(false);
        if (LevelPanel!=null) LevelPanel.SetActive(true);
    }

    public void OnClickQuit()
    {
        // Application.Quit has no effect in the editor.
        Application.Quit();
    }
}
