using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs a level's judgment rounds and keeps its total score. Each round asks for a random mood,
/// alerts some NPCs, counts down and lets one NPC turn to judge the face.
/// </summary>
public class JudgmentScoringManager : MonoSingleton<JudgmentScoringManager>
{
    [Header("Level UI")]
    [SerializeField] private FaceUI faceUI;
    [SerializeField] private TargetMoodUI targetMoodUI;
    [SerializeField] private CountdownUI countdownUI;
    [SerializeField] private ScoreUI scoreUI;
    [SerializeField] private HpUI hpUI;
    [SerializeField] private TotalScoreMonitor scoreMonitor;

    [Header("Rounds")]
    [SerializeField] private GameObject[] npcPrefabs;
    [SerializeField] private int npcNum = 3;
    [SerializeField] private float judgmentDelay = 5f;
    [SerializeField] private int matchScore = 10;
    [SerializeField] private float turnBackDelay = 1f;

    private int totalScore = 0;

    public event Action<int> OnTotalScoreChanged;

    /// <summary>
    /// The manager stays with its scene, so a restarted or next level uses its own; the base's
    /// keeping across loads and duplicate removal are left out.
    /// </summary>
    protected override void Awake()
    {
    }

    void Start()
    {
        NPCManager.Instance.Init(npcPrefabs);
        if (scoreMonitor != null)
        {
            scoreMonitor.OnStageReached += (threshold, factor) => NPCManager.Instance.SetTimeScaler(factor);
        }

        StartCoroutine(RunRounds());
    }

    private IEnumerator RunRounds()
    {
        while (hpUI.CurrentHp > 0)
        {
            FaceMood target = (FaceMood)UnityEngine.Random.Range(0, Enum.GetValues(typeof(FaceMood)).Length);
            targetMoodUI.SetTargetMood(target);
            faceUI.StartCheckTargetEmotion(target);
            StartCoroutine(NPCManager.Instance.RunNpcAlert(NPCManager.Instance.GetRandomSelectedNpcs(npcNum)));

            // Scaled by the NPC pace, as the alert waits are.
            float remaining = judgmentDelay * LevelManager.Instance.TimeScale;
            while (remaining > 0f)
            {
                countdownUI.SetRemainingTime(remaining);
                yield return null;
                remaining -= Time.deltaTime;
            }

            countdownUI.SetRemainingTime(0f);
            NPCManager.Instance.TurnOneNPCForJudgment(() => Judge(target));
            faceUI.StopCheckTargetEmotion();

            yield return new WaitForSeconds(turnBackDelay);
            NPCManager.Instance.NpcAllLook(false);
        }
    }

    private void Judge(FaceMood target)
    {
        if (faceUI.IsAllMatch(target))
        {
            totalScore += matchScore;
            scoreUI.SetScore(totalScore);
            OnTotalScoreChanged?.Invoke(totalScore);
            return;
        }

        hpUI.ReduceHp();
        if (ScreenEffectManager.Instance != null)
        {
            ScreenEffectManager.Instance.Shake();
            ScreenEffectManager.Instance.FlashRed();
        }
    }
}
