/*
 * Drives FaceUI from the keyboard to exercise its target-emotion event. Q/W/E, A/S/D and Z/X/C set
 * the eyebrow, eyes and mouth to Angry, Happy or Sad. T and G start checking for Angry or Happy, Y
 * sets all parts to that target, H breaks a match, U stops checking and Space logs the match
 * state. Every completion is logged, and the first one after each start is marked separately.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class FaceUITestDriver : MonoBehaviour
{
    [SerializeField] private FaceUI faceUI;

    private FaceMood currentTarget = FaceMood.Angry;
    /// <summary>
    /// Cleared whenever a new target is started, so the first completion of each check is singled
    /// out.
    /// </summary>
    private bool recordedOnce = false;
    
    /// <summary>
    /// Subscribes only if faceUI is assigned before the component is enabled; assigning it later
    /// leaves the handler unattached.
    /// </summary>
    private void OnEnable()
    {
        if (faceUI != null)
        {
            faceUI.OnEmotionCompleted += HandleEmotionCompleted;
        }
    }

    private void OnDisable()
    {
        if (faceUI != null)
        {
            faceUI.OnEmotionCompleted -= HandleEmotionCompleted;
        }
    }
    private void HandleEmotionCompleted(FaceMood mood)
    {
        Debug.Log($"[TEST] OnEmotionCompleted fired! mood={mood}");

        if (!recordedOnce)
        {
            recordedOnce = true;
            Debug.Log("[TEST] Record FIRST completion (simulate timer stop/save time)");
        }
    }
    
    
    private void Update()
    {
        if (faceUI == null)
        {
            return;
        }
        
        // Keyboard.current is null when no keyboard is present, so no input is read that frame.
        if (Keyboard.current == null)
        {
            return;
        }
        
        // Eyebrow
        if (Keyboard.current.qKey.wasPressedThisFrame) faceUI.SetEyebrow(FaceMood.Angry);
        if (Keyboard.current.wKey.wasPressedThisFrame) faceUI.SetEyebrow(FaceMood.Happy);
        if (Keyboard.current.eKey.wasPressedThisFrame) faceUI.SetEyebrow(FaceMood.Sad);

        // Eyes
        if (Keyboard.current.aKey.wasPressedThisFrame) faceUI.SetEyes(FaceMood.Angry);
        if (Keyboard.current.sKey.wasPressedThisFrame) faceUI.SetEyes(FaceMood.Happy);
        if (Keyboard.current.dKey.wasPressedThisFrame) faceUI.SetEyes(FaceMood.Sad);

        // Mouth
        if (Keyboard.current.zKey.wasPressedThisFrame) faceUI.SetMouth(FaceMood.Angry);
        if (Keyboard.current.xKey.wasPressedThisFrame) faceUI.SetMouth(FaceMood.Happy);
        if (Keyboard.current.cKey.wasPressedThisFrame) faceUI.SetMouth(FaceMood.Sad);

        if (Keyboard.current.tKey.wasPressedThisFrame)
        {
            currentTarget = FaceMood.Angry;
            recordedOnce = false;
            faceUI.StartCheckTargetEmotion(currentTarget);
            Debug.Log($"[TEST] StartCheckTargetEmotion -> {currentTarget}");
        }
        if (Keyboard.current.gKey.wasPressedThisFrame)
        {
            currentTarget = FaceMood.Happy;
            recordedOnce = false;
            faceUI.StartCheckTargetEmotion(currentTarget);
            Debug.Log($"[TEST] StartCheckTargetEmotion -> {currentTarget}");
        }

        if (Keyboard.current.yKey.wasPressedThisFrame)
        {
            // The event fires on whichever of the three calls first completes the match. The
            // remaining calls keep the face matched, so it fires at most once here.
            SetAll(currentTarget);
            Debug.Log($"[TEST] SetAll -> {currentTarget} (should fire event once)");
        }

        // Only the mouth changes, so after Y with target Angry or Happy this drops the match, and
        // a later Y fires the event again.
        if (Keyboard.current.hKey.wasPressedThisFrame)
        {
            faceUI.SetMouth(FaceMood.Sad);
            Debug.Log("[TEST] Break match by setting Mouth -> Sad");
        }

        if (Keyboard.current.uKey.wasPressedThisFrame)
        {
            faceUI.StopCheckTargetEmotion();
            Debug.Log("[TEST] StopCheckTargetEmotion");
        }
        
        if (Keyboard.current.spaceKey.wasPressedThisFrame)
        {
            Debug.Log($"[TEST] IsAllMatch({currentTarget}) = {faceUI.IsAllMatch(currentTarget)}");
        }
    }

    private void SetAll(FaceMood mood)
    {
        faceUI.SetEyebrow(mood);
        faceUI.SetEyes(mood);
        faceUI.SetMouth(mood);
    }
}
