/*
 * Runs a one-time guided tour over the UI, in which each step names an element to highlight, its
 * hole padding and one or more text pages. Start launches it once per run, guarded by a static
 * flag. StartTutorial can pause time, shows the overlay and opens step 0. NextStep moves through a
 * step's pages first and then through the steps, and past the last step it calls EndTutorial.
 * EndTutorial clears the hole, hides the overlay, restores timeScale and deactivates the manager.
 * ShowCurrent passes the step's padding and target to HoleMask4Sides and its current page to the
 * text.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
[Serializable]
public class TutorialStep
{
    [Header("Highlight Target")]
    public RectTransform target;

    [Header("Text")]
    [TextArea] public string[] pages;

    [Header("Hole Padding")]
    public Vector2 padding = new Vector2(20, 20);
}
public class TutorialManager : MonoBehaviour
{
    [Header("Refs")]
    [SerializeField] private GameObject overlayRoot;      // TutorialOverlay 根节点
    [SerializeField] private HoleMask4Sides holeMask;     // 挂在 overlayRoot 上
    [SerializeField] private TextMeshProUGUI tipText;

    [Header("Steps")]
    [SerializeField] private TutorialStep[] steps;

    [Header("Playback (runtime only)")]
    [SerializeField] private bool pauseGameDuringTutorial = true;

    /// <summary>
    /// -1 means no tutorial is running, and NextStep ignores calls in that state.
    /// </summary>
    private int currentIndex = -1;
    /// <summary>
    /// Only written and read when pauseGameDuringTutorial is on.
    /// </summary>
    private float prevTimeScale = 1f;

    // 本次运行只播放一次（进游戏后不再重复）
    private static bool s_playedThisRun = false;

    // 当前 step 内的分页
    private int pageIndex = 0;

    private void Awake()
    {
        // Keeps the overlay hidden until StartTutorial shows it.
        if (overlayRoot != null) overlayRoot.SetActive(false);
    }

    private void Start()
    {
        // 额外保险：管理器自己挂在 overlayRoot 上时，也不会再自动播
        if (s_playedThisRun)
        {
            // The static flag outlives this instance, so a manager created again later in the same
            // run, for example after a scene reload, switches itself off.
            gameObject.SetActive(false);
            return;
        }

        // 标记为已播放（只要进过游戏一次就算）
        s_playedThisRun = true;

        // 进游戏自动开始
        StartTutorial();
    }

    // ✅ 开始教程（优先用 steps）
    public void StartTutorial()
    {
        if (steps == null || steps.Length == 0)
        {
            Debug.LogWarning("[TutorialManager] 没有配置 steps");
            return;
        }

        if (pauseGameDuringTutorial)
        {
            // Saved so EndTutorial can restore whatever speed was in effect rather than forcing 1.
            prevTimeScale = Time.timeScale;
            Time.timeScale = 0f;
        }
            
        if (overlayRoot != null) overlayRoot.SetActive(true);

        currentIndex = 0;
        pageIndex = 0;

        ShowCurrent();
    }

    // ✅ 下一步按钮会调这个
    public void NextStep()
    {
        if (steps == null || steps.Length == 0) return;
        if (currentIndex < 0 || currentIndex >= steps.Length) return;

        var step = steps[currentIndex];
        // A step with null pages counts as zero pages, so the next press moves straight to the
        // following step.
        int pageCount = step.pages == null ? 0 : step.pages.Length;

        // 先翻当前 step 的下一页
        if (pageIndex + 1 < pageCount)
        {
            pageIndex++;
            ShowCurrent();
            return;
        }

        // 再切下一个 step
        currentIndex++;
        pageIndex = 0;

        if (currentIndex >= steps.Length)
        {
            EndTutorial();
            return;
        }

        ShowCurrent();
    }

    public void EndTutorial()
    {
        currentIndex = -1;
        pageIndex = 0;

        if (holeMask != null) holeMask.ClearHole();
        if (overlayRoot != null) overlayRoot.SetActive(false);
        if (pauseGameDuringTutorial) Time.timeScale = prevTimeScale;

        // ✅ 结束后关闭管理器
        gameObject.SetActive(false);
    }

    private void ShowCurrent()
    {
        if (currentIndex < 0 || currentIndex >= steps.Length) return;

        var step = steps[currentIndex];
        // The hole and text keep showing the previous step, but NextStep can still advance past
        // this step.
        if (step == null || step.target == null)
        {
            Debug.LogWarning($"[TutorialManager] Step {currentIndex} 的 target 为空");
            return;
        }

        // ✅ 高亮：更新挖洞
        if (holeMask != null)
        {
            holeMask.SetPadding(step.padding);
            holeMask.SetHole(step.target);
        }

        // ✅ 文案：显示当前 step 的当前页
        if (tipText != null)
            tipText.text = GetPageText(step, pageIndex);
    }

    private string GetPageText(TutorialStep step, int idx)
    {
        if (step.pages == null || step.pages.Length == 0) return "";
        // An out-of-range index shows the nearest page, and a null page shows as empty text.
        idx = Mathf.Clamp(idx, 0, step.pages.Length - 1);
        return step.pages[idx] ?? "";
    }
}
