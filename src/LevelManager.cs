using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Persistent level flow: the opening story, the levels in order, the unlock progress and the NPC
/// pace, all kept in memory for the run.
/// </summary>
public class LevelManager : MonoBehaviour
{
    public static LevelManager Instance;

    [SerializeField] private string mainSceneName = "StartMenu";
    [SerializeField] private string openingSceneName = "OpeningCG";
    [SerializeField] private string[] levelSceneNames;

    private int currentLevelIndex = 0;

    public string MainSceneName => mainSceneName;
    public int HighestUnlockedIndex { get; private set; }

    /// <summary>
    /// The NPC pace that NPCManager reads in Init and writes in SetTimeScaler; it carries from level
    /// to level until ResetValues.
    /// </summary>
    public float TimeScale { get; set; } = 1f;

    void Awake()
    {
        // A second copy from a reloaded scene destroys itself and keeps the first.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void StartGame()
    {
        SceneManager.LoadScene(openingSceneName);
    }

    public void LoadLevel(int index)
    {
        currentLevelIndex = index;
        SceneManager.LoadScene(levelSceneNames[index]);
    }

    /// <summary>
    /// Unlocks and loads the next level; after the last level the main scene is loaded.
    /// </summary>
    public void LoadNextLevel()
    {
        int next = currentLevelIndex + 1;
        if (next >= levelSceneNames.Length)
        {
            SceneManager.LoadScene(mainSceneName);
            return;
        }

        HighestUnlockedIndex = Mathf.Max(HighestUnlockedIndex, next);
        LoadLevel(next);
    }

    public void RestartLevel()
    {
        LoadLevel(currentLevelIndex);
    }

    public void ResetValues()
    {
        TimeScale = 1f;
    }
}
