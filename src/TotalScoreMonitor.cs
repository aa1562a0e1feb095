/*
 * Watches the total score from JudgmentScoringManager and walks an ascending list of thresholds.
 * Each threshold passed before the last raises OnStageReached with that threshold and
 * timerScaleFactor. Reaching the last threshold loads the next level, after which score changes
 * are ignored until the component is enabled again, which also resets progress.
 */
using System;
using UnityEngine;

public class TotalScoreMonitor : MonoBehaviour
{
    [SerializeField] private JudgmentScoringManager scoring;
    [SerializeField] private int[] scoreThresholds;

    [Header("Stage Effect")] [SerializeField]
    private float timerScaleFactor = 0.8f;


    private int currentStageIndex = 0;
    private bool finalTriggered = false;

    public event Action<int, float> OnStageReached;


    private void Awake()
    {
        if (scoreThresholds != null && scoreThresholds.Length > 1)
        {
            // Sorted ascending so that the stage walk can stop at the first threshold not yet
            // reached.
            Array.Sort(scoreThresholds);
        }
    }

    private void OnEnable()
    {
        if (scoring == null)
        {
            scoring = MonoSingleton<JudgmentScoringManager>.Instance;
        }

        if (scoring == null)
        {
            Debug.LogError("[TotalScoreMonitor] JudgmentScoringManager not found");
            return;
        }
        
        currentStageIndex = 0;
        finalTriggered = false;
        
       
        scoring.OnTotalScoreChanged += OnScoreChanged;
    }

    private void OnDisable()
    {
        if (scoring != null)
        {
            scoring.OnTotalScoreChanged -= OnScoreChanged;
        }
    }

    private void OnScoreChanged(int totalScore)
    {
        if (finalTriggered)
        {
            return;
        }

        if (scoreThresholds == null || scoreThresholds.Length == 0)
        {
            return;
        }
        
        // Loops so that one large jump can pass several thresholds. With 10, 20 and 30 and a score
        // going from 0 to 25, stages fire for 10 and 20, and a later 30 loads the next level.
        while (currentStageIndex < scoreThresholds.Length &&
               totalScore >= scoreThresholds[currentStageIndex])
        {
            int reachedThreshold = scoreThresholds[currentStageIndex];
            
            // The last threshold raises no stage event, so with a single threshold, reaching it
            // goes straight to the next level.
            if (currentStageIndex == scoreThresholds.Length - 1)
            {
                finalTriggered = true;
                GoNextLevel();
                return;
            }
            
            OnStageReached?.Invoke(reachedThreshold, timerScaleFactor);
            currentStageIndex++;
        }
    }

    private void GoNextLevel()
    {
        if (LevelManager.Instance == null)
        {
            Debug.LogError("[TotalScoreMonitor] LevelManager.Instance is null");
            return;
        }

        LevelManager.Instance.LoadNextLevel();
    }
}
