/*
 * Owns the scene's NPC instances. Init replaces them with copies of the given prefabs under one
 * root, and the manager then picks random NPCs, turns them, plays a timed alert sequence on them
 * or turns one toward the player for a judgment callback. Alert stage lengths are multiplied by
 * timeScale, which Init copies from LevelManager and SetTimeScaler writes back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum AlertStates
{
    None,
    Notice,
    Warning,
    Danger
}

/// <summary>
/// How long one alert stage lasts before NPCManager's pace scales it.
/// </summary>
[System.Serializable]
public struct AlertStruct
{
    public float lastSecs;
}

public class NPCManager : MonoSingleton<NPCManager>
{
    [SerializeField] private AlertStruct[] alerts;
    [SerializeField] private RectTransform npcRoot;

    /// <summary>
    /// Instances spawned by InitNpcs; ClearNpcs destroys every one before a new set is added.
    /// </summary>
    List<NPCBehavior> Npcs = new List<NPCBehavior>();
    
    [SerializeField] private float timeScale = 1.0f;

    private System.Action pendingJudgmentCallback;
    private NPCBehavior judgmentNpc;

    public void Init(GameObject[] npcs)
    {
        if (npcRoot == null)
        {
            npcRoot = GameObject.Find("Npcs").GetComponent<RectTransform>();
        }

        ClearNpcs();
        
        InitNpcs(npcs);

        timeScale = LevelManager.Instance.TimeScale;
    }

    void InitNpcs(GameObject[] npcs)
    {
        for (int i = 0; i < npcs.Length; i++)
        {
            NPCBehavior npc = Instantiate(npcs[i], npcRoot).GetComponent<NPCBehavior>();
            this.Npcs.Add(npc);
        }
    }

    void ClearNpcs()
    {
        foreach (var npc in Npcs)
        {
            Destroy(npc.gameObject);
        }
        
        Npcs.Clear();
    }

    public void SetTimeScaler(float scale)
    {
        Debug.Log(timeScale);
        // Scaling compounds: from 1.0, two calls with 0.8 give 0.8 and then 0.64.
        timeScale *= scale;
        LevelManager.Instance.TimeScale = timeScale;
        Debug.Log(timeScale);
        Debug.Log(scale);
    }

    public NPCBehavior[] GetRandomSelectedNpcs(int npcNum)
    {
        int maxPick = Mathf.Min(3, npcNum);          // 最多 3 人
        int count = Random.Range(1, maxPick + 1);         // [1, maxPick]

        // For example, with npcNum 5 and 2 NPCs, count is drawn from 1..3 and then capped to 2.
        // With no NPCs the result is an empty array.
        count = Mathf.Min(count, Npcs.Count);          // 再保底不超过现有人数

        NPCBehavior[] selected = new NPCBehavior[count];
        HashSet<int> used = new HashSet<int>();

        for (int i = 0; i < count; i++)
        {
            int index;
            // Redraws until an unused index appears. This ends because count never exceeds
            // Npcs.Count.
            do
            {
                index = Random.Range(0, Npcs.Count);
            }
            while (!used.Add(index));                  // 确保不重复

            selected[i] = Npcs[index];
        }

        return selected;
    }

    public void NpcLook(NPCBehavior[] npcs, bool ifFacePlayer)
    {
        foreach (var npc in npcs)
        {
            npc.Look(ifFacePlayer);
        }
    }
    
    public void NpcAllLook(bool ifFacePlayer)
    {
        foreach (var npc in Npcs)
        {
            npc.Look(ifFacePlayer);
        }
    }
    
    /// <summary>
    /// Coroutine, meant to be run with StartCoroutine, and it needs at least three alerts entries.
    /// Each wait reads timeScale when it starts, so lastSecs 2 at scale 0.8 waits 1.6 s.
    /// </summary>
    public IEnumerator RunNpcAlert(NPCBehavior[] npcs)
    {
        foreach (var npc in npcs)
        {
            npc.setAlertImages(AlertStates.Notice);
        }
        yield return new WaitForSeconds(alerts[0].lastSecs * timeScale);
        
        foreach (var npc in npcs)
        {
            npc.setAlertImages(AlertStates.Warning);
        }
        yield return new WaitForSeconds(alerts[1].lastSecs * timeScale);
        
        foreach (var npc in npcs)
        {
            npc.setAlertImages(AlertStates.Danger);
        }
        yield return new WaitForSeconds(alerts[2].lastSecs * timeScale);

        foreach (var npc in npcs)
        {
            npc.setAlertImages(AlertStates.None);
        }
        yield return null;
    }

    public void TurnOneNPCForJudgment(System.Action onTurnToFaceComplete) 
    {
        // With no NPCs or no callback, no NPC turns and no callback ever runs.
        if (Npcs.Count == 0 || onTurnToFaceComplete == null)
        {
            return;
        }
        
        judgmentNpc = Npcs[Random.Range(0, Npcs.Count)];
        pendingJudgmentCallback = onTurnToFaceComplete;
        // Subscribe before Look(true), because Look raises the event during the call.
        judgmentNpc.OnTurnToFaceComplete += OnJudgmentNpcTurned;
        
        judgmentNpc.Look(true);
    }

    void OnJudgmentNpcTurned()
    {
        if (judgmentNpc != null)
        {
            judgmentNpc.OnTurnToFaceComplete -= OnJudgmentNpcTurned;
        }
       
        judgmentNpc = null;
        // The callback is taken and cleared before it runs, so a callback that starts another
        // judgment keeps its new pending callback.
        System.Action callback = pendingJudgmentCallback;
        
        pendingJudgmentCallback = null;
       
        callback?.Invoke();
    }

}
