/*
 * Builds a face from three parts. Setting a part to a mood picks a random sprite from that mood's
 * group, and the part's mood is recorded only when a sprite was applied. While a target mood is
 * being checked, each successful part change tests whether all three parts match it.
 * OnEmotionCompleted fires only on the change from not matching to matching.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public enum FaceMood
{
    Angry,
    Happy,
    Sad
}

[Serializable]
public class MoodSpriteGroup
{
    public FaceMood mood;
    public Sprite[] sprites;
}

public class FaceUI : MonoBehaviour
{
    [Header("UI Images")]
    [SerializeField] private Image eyebrowImage;
    [SerializeField] private Image eyesImage;
    [SerializeField] private Image mouthImage;

    /// <summary>
    /// Groups are found by their mood field, not by their array position, and the first group with
    /// that mood is used.
    /// </summary>
    [Header("Sprites (Index = FaceMood)")]
    [SerializeField] private MoodSpriteGroup[] eyebrowSprites;
    [SerializeField] private MoodSpriteGroup[] eyesSprites;
    [SerializeField] private MoodSpriteGroup[] mouthSprites;
    
    /// <summary>
    /// Parts never set start as Angry, the enum default, so IsAllMatch(Angry) is true before any
    /// sprite is applied.
    /// </summary>
    public FaceMood CurrentEyebrowMood { get; private set; }
    public FaceMood CurrentEyesMood { get; private set; }
    public FaceMood CurrentMouthMood { get; private set; }
    
    private FaceMood? targetMood;
    /// <summary>
    /// Records whether the face matched the target at the last check. StartCheckTargetEmotion
    /// clears it, so a face that already matches fires on the next successful part change.
    /// </summary>
    private bool wasMatched;
    
    public event Action<FaceMood> OnEmotionCompleted;

    public void SetEyebrow(FaceMood mood)
    {
        if (!TrySetRandomSprite(eyebrowImage, eyebrowSprites, mood))
            return;

        CurrentEyebrowMood = mood;
        CheckTargetEdge();
    }

    public void SetEyes(FaceMood mood)
    {
        if (!TrySetRandomSprite(eyesImage, eyesSprites, mood))
            return;

        CurrentEyesMood = mood;
        CheckTargetEdge();
    }

    public void SetMouth(FaceMood mood)
    {
        if (!TrySetRandomSprite(mouthImage, mouthSprites, mood))
            return;

        CurrentMouthMood = mood;
        CheckTargetEdge();
    }

    public bool IsAllMatch(FaceMood expected)
    {
        return CurrentEyebrowMood == expected &&
               CurrentEyesMood == expected &&
               CurrentMouthMood == expected;
    }
    
    public void StartCheckTargetEmotion(FaceMood target)
    {
        targetMood = target;
        wasMatched = false;
    }

    public void StopCheckTargetEmotion()
    {
        targetMood = null;
        wasMatched = false;
    }

    private void CheckTargetEdge()
    {
        if (targetMood == null)
        {
            return;
        }
        
        bool isMatchedNow = IsAllMatch(targetMood.Value);

        if (!wasMatched && isMatchedNow)
        {
            OnEmotionCompleted?.Invoke(targetMood.Value);
        }

        wasMatched = isMatchedNow;
    }
    
    private bool TrySetRandomSprite(
        Image img,
        MoodSpriteGroup[] groups,
        FaceMood mood)
    {
        if (img == null || groups == null)
        {
            return false;
        }

        foreach (var group in groups)
        {
            if (group.mood != mood)
            {
                continue;
            }

            // A matching group with no sprites fails without looking at later groups.
            if (group.sprites == null || group.sprites.Length == 0)
            {
                return false;
            }

            int idx = UnityEngine.Random.Range(0, group.sprites.Length);
            img.sprite = group.sprites[idx];
            return true;
        }

        return false;
    }
}
