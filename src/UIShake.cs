/*
 * Adds two feedback effects to a RectTransform: a random position jitter and a scale punch up and
 * back. Each effect runs in its own coroutine stored in a field, so starting it again stops the
 * running one and snaps back to the stored rest value first. ResetNow stops both effects. Update
 * triggers effects either every frame or from configured Input System keys, and only while
 * debugInput is on. With unscaled time, the effects still play while Time.timeScale is 0, such as
 * during TutorialManager's pause.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using System.Collections;

public class UIShake : MonoBehaviour
{

    [Header("Targets")]
    [SerializeField] private RectTransform target;
    /// <summary>
    /// Shake restarts every frame when this is on, giving continuous jitter; debugInput must also
    /// be on.
    /// </summary>
    [SerializeField] private bool isAutomatic;
    /// <summary>
    /// Rest values, recaptured at the start of each routine rather than fixed at Awake.
    /// </summary>
    private Vector2 originalAnchoredPos;
    private Vector3 originalScale;
    private Coroutine shakeCo;
    private Coroutine punchCo;

    [SerializeField] private bool useUnscaledTime = true;

    [Header("Shake")]
    [SerializeField] private float shakeDuration = 0.12f;
    [SerializeField] private float shakeStrength = 8f;
    [Header("Punch Scale")]
    [SerializeField] private float punchDuration = 0.14f;
    [SerializeField] private float punchScale = 0.12f;
    [Header("Debug")]
    [SerializeField] private bool debugInput = true;
    [SerializeField] private Key[] shakeKeys = new Key[] { };
    [SerializeField] private Key[] punchKeys = new Key[] { };
    [SerializeField] private Key[] resetKeys = new Key[] { };

    /// <summary>
    /// Both routines advance by this, so switching it decides whether pausing time freezes them.
    /// </summary>
    private float Dt => useUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;

    private void Awake()
    {
        if (target == null) target = (RectTransform)transform;
        originalAnchoredPos = target.anchoredPosition;
        originalScale = target.localScale;
    }

    private void Update()
    {
        // With debugInput off, automatic mode stops too, but the public methods still work when
        // called from other code.
        if (!debugInput) return;
        if(isAutomatic)
        {
            // Each call stops the previous routine, restores the rest position, then the new
            // routine immediately applies one fresh random offset before yielding.
            Shake();

        }
        else
        {
            var kb = Keyboard.current;
            // Keyboard.current is null when no keyboard is connected.
            if (kb == null) return;

            if (AnyKeyPressedThisFrame(kb, shakeKeys)) Shake();
            if (AnyKeyPressedThisFrame(kb, punchKeys)) PunchScale();
            if (AnyKeyPressedThisFrame(kb, resetKeys)) ResetNow();
        }
    }

    private bool AnyKeyPressedThisFrame(Keyboard kb, Key[] keys)
    {
        if (keys == null || keys.Length == 0) return false;
        for (int i = 0; i < keys.Length; i++)
        {
            // Indexing the keyboard by Key returns that key's control; any listed key pressed this
            // frame counts.
            var c = kb[keys[i]];
            if (c != null && c.wasPressedThisFrame) return true;
        }
        return false;
    }

    public void Shake()
    {
        // Restoring before restarting makes the new routine capture the true rest position rather
        // than a shifted one.
        if (shakeCo != null) { StopCoroutine(shakeCo); target.anchoredPosition = originalAnchoredPos; }
        shakeCo = StartCoroutine(ShakeRoutine(shakeStrength, shakeDuration));
    }

    public void Shake(float strength, float duration)
    {
        if (shakeCo != null) { StopCoroutine(shakeCo); target.anchoredPosition = originalAnchoredPos; }
        shakeCo = StartCoroutine(ShakeRoutine(strength, duration));
    }

    public void PunchScale()
    {
        // Resetting the scale first stops an interrupted punch from becoming the new base and
        // compounding.
        if (punchCo != null) { StopCoroutine(punchCo); target.localScale = originalScale; }
        punchCo = StartCoroutine(PunchScaleRoutine(punchScale, punchDuration));
    }

    public void PunchScale(float amount, float duration)
    {
        if (punchCo != null) { StopCoroutine(punchCo); target.localScale = originalScale; }
        punchCo = StartCoroutine(PunchScaleRoutine(amount, duration));
    }

    public void ResetNow()
    {
        if (shakeCo != null) StopCoroutine(shakeCo);
        if (punchCo != null) StopCoroutine(punchCo);
        target.anchoredPosition = originalAnchoredPos;
        target.localScale = originalScale;
    }

    private IEnumerator ShakeRoutine(float strength, float duration)
    {
        // Whatever position the target has now becomes the rest position and is restored at the
        // end.
        originalAnchoredPos = target.anchoredPosition;

        float t = 0f;

        while (t < duration)
        {
            // Time advances before the offset, so the final frame still jitters; 0.12 s at 60 fps
            // gives about 8 frames.
            t += Dt;
            // The offset is a random point within a circle of radius strength, so up to 8 units by
            // default.
            var offset = Random.insideUnitCircle * strength;
            target.anchoredPosition = originalAnchoredPos + offset;
            yield return null;
        }

        target.anchoredPosition = originalAnchoredPos;
    }

    private IEnumerator PunchScaleRoutine(float amount, float duration)
    {
        originalScale = target.localScale;
        // The 0.01 floor avoids dividing by zero when duration is 0; the default 0.14 s gives 0.07
        // s for each phase.
        float half = Mathf.Max(0.01f, duration * 0.5f);
        // Scale 1 with amount 0.12 peaks at 1.12 on every axis.
        var peak = originalScale * (1f + amount);

        float t = 0f;
        while (t < half)
        {
            t += Dt;
            // On the last frame k can exceed 1, but Vector3.Lerp clamps its factor, so the scale
            // never passes peak.
            float k = t / half;
            target.localScale = Vector3.Lerp(originalScale, peak, EaseOut(k));
            yield return null;
        }

        t = 0f;
        while (t < half)
        {
            t += Dt;
            float k = t / half;
            target.localScale = Vector3.Lerp(peak, originalScale, EaseIn(k));
            yield return null;
        }

        target.localScale = originalScale;
    }

    /// <summary>
    /// EaseOut rises quickly and then settles, while EaseIn starts slowly, so the punch snaps
    /// outward and eases back.
    /// </summary>
    private float EaseOut(float x) => 1f - Mathf.Pow(1f - x, 3f);
    private float EaseIn(float x) => x * x * x;
}
