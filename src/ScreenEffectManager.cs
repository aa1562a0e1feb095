/*
 * A persistent singleton that runs full-screen and camera effects: fades and color flashes on UI
 * images, camera shake, FOV zooms and punches, and hit-stop and slow motion through
 * Time.timeScale. Each effect family keeps its own coroutine handle, so a new request of that kind
 * stops the running one while other kinds continue. Every timed loop advances with unscaled time,
 * so effects still finish while timeScale is 0 or small. The fade callback lets callers load a
 * scene once the screen is fully black, and this object survives that load.
 */
using UnityEngine;
using FirstGearGames.SmoothCameraShaker;
using System.Collections;
using UnityEngine.UI;

public class ScreenEffectManager : MonoBehaviour
{
    public static ScreenEffectManager Instance;

    // -------------------------
    // Fade
    // -------------------------
    [SerializeField] private Image fadeImage;      // 绑定 Canvas -> FadeImage（先做成全屏黑色）
    [SerializeField] private float defaultFadeDuration = 0.8f;

    private Coroutine fadeCoroutine;

    [SerializeField] private ShakeData shakeData;

    [SerializeField] private Image flashImage;   // 全屏白/橙 Image
    private Coroutine flashCoroutine;

    [SerializeField] private Camera targetCamera;   // 一般填 Main Camera
    [SerializeField] private float zoomInFOV = 50f; // Punch 时用的缩放目标（常用）

    private float originalFOV;
    private Coroutine zoomCoroutine;

    private Coroutine slowMotionCoroutine;


    void Awake()
    {
        // A second instance, such as one in a reloaded scene, destroys itself so that the first
        // stays the only Instance.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);

        if (fadeImage == null)
        {
            Debug.LogError("ScreenEffectManager: fadeImage 没有绑定！请把 Canvas 上的 Fade Image 拖到 fadeImage 字段。");
        }
        else
        {
            // Keeps the fade overlay from blocking clicks on the UI beneath it.
            fadeImage.raycastTarget = false;
        }

        // 允许你在 Inspector 手动拖，也支持自动找 Main Camera
        if (targetCamera == null)
            targetCamera = Camera.main;

        // originalFOV is captured once here, and every zoom punch returns to it, even if
        // CameraZoom changed the FOV afterwards.
        if (targetCamera != null)
            originalFOV = targetCamera.fieldOfView;
    }

    void Update()
    {
    }

    // 震动
    public void Shake()
    {
        CameraShakerHandler.Shake(shakeData);
    }

    // 顿帧
    public void TimeStop(float duration)
    {
        // Each call starts its own coroutine with no stored handle, so overlapping hit-stops all
        // keep running, and the first to finish sets timeScale to 1 while the others are still
        // waiting.
        StartCoroutine(TimeStopRoutine(duration));
    }

    private IEnumerator TimeStopRoutine(float duration)
    {
        Time.timeScale = 0f;

        // 必须用真实时间等待
        yield return new WaitForSecondsRealtime(duration);

        // timeScale goes back to 1, not to the value it had before the stop.
        Time.timeScale = 1f;
    }

    // 相机缩放
    public void CameraZoom(float targetFOV, float duration)
    {
        if (targetCamera == null) return;
        if (zoomCoroutine != null) StopCoroutine(zoomCoroutine);
        zoomCoroutine = StartCoroutine(ZoomRoutine(targetFOV, duration));
    }

    /// <summary>
    /// 通用 Punch：缩小(或放大)到目标 -> 再回到原始 FOV
    /// 常用于“click & zoom 的回弹”
    /// </summary>
    public void CameraZoomPunchDefault(float inTime, float outTime)
    {
        // Uses the Inspector zoomInFOV as the punch target.
        CameraZoomPunch(zoomInFOV, inTime, outTime);
    }

    private IEnumerator ZoomRoutine(float targetFOV, float duration)
    {
        float startFOV = targetCamera.fieldOfView;
        float t = 0f;

        // 用 unscaledDeltaTime 保证顿帧/慢动作时也能正常缩放
        while (t < duration)
        {
            t += Time.unscaledDeltaTime;
            // With duration 0 the loop does not run and the FOV is set directly after it; Lerp
            // clamps k, so a last step past duration lands on the target. Example: start 60,
            // target 50, duration 0.2, t 0.1 gives FOV 55.
            float k = duration <= 0f ? 1f : (t / duration);
            targetCamera.fieldOfView = Mathf.Lerp(startFOV, targetFOV, k);
            yield return null;
        }

        targetCamera.fieldOfView = targetFOV;
    }

    /// <summary>
    /// 相机缩小+回弹：先在 inTime 缩小到 zoomFOV，再在 outTime 回到原始 FOV
    /// zoomFOV 往往比当前 FOV 小（例如 40、50），这样是“缩小”。
    /// </summary>
    public void CameraZoomPunch(float zoomFOV, float inTime, float outTime)
    {
        // Sharing the zoom handle means a punch cancels a plain CameraZoom in progress, and the
        // reverse.
        if (zoomCoroutine != null) StopCoroutine(zoomCoroutine);
        zoomCoroutine = StartCoroutine(ZoomPunchRoutine(zoomFOV, inTime, outTime));
    }

    private IEnumerator ZoomPunchRoutine(float zoomFOV, float inTime, float outTime)
    {
        yield return ZoomRoutine(zoomFOV, inTime);      // 缩小
        yield return ZoomRoutine(originalFOV, outTime); // 回弹
    }

    /// <summary>
    /// Slow Motion（慢动作）：
    /// Time.timeScale = slowScale；保持 duration（真实时间）；再用 recoverTime 恢复到原始 timeScale
    /// </summary>
    public void SlowMotion(float slowScale, float duration, float recoverTime)
    {
        // Stopping an earlier slow motion leaves timeScale at whatever value it had reached, and
        // the new routine records that value as its original scale.
        if (slowMotionCoroutine != null) StopCoroutine(slowMotionCoroutine);
        slowMotionCoroutine = StartCoroutine(SlowMotionRoutine(slowScale, duration, recoverTime));
    }

    private IEnumerator SlowMotionRoutine(float slowScale, float duration, float recoverTime)
    {
        // originalScale is read when the routine starts and is where recovery ends; with slowScale
        // 0.2, originalScale 1 and recoverTime 0.5, the scale is 0.6 after 0.25 s of real time.
        float originalScale = Time.timeScale;

        // 进入慢动作
        Time.timeScale = slowScale;

        // duration 用真实时间，避免 timeScale 很小导致等很久
        yield return new WaitForSecondsRealtime(duration);

        // 逐步恢复
        float t = 0f;
        while (t < recoverTime)
        {
            t += Time.unscaledDeltaTime;
            float k = recoverTime <= 0f ? 1f : (t / recoverTime);
            Time.timeScale = Mathf.Lerp(slowScale, originalScale, k);
            yield return null;
        }

        Time.timeScale = originalScale;
    }

    public void FlashWhite(float duration = 0.1f)
    {
        Flash(Color.white, duration);
    }

    public void FlashRed(float duration = 0.1f)
    {
        Flash(Color.red, duration);
    }

    private void Flash(Color color, float duration)
    {
        if (flashImage == null)
            return;

        if (flashCoroutine != null)
            StopCoroutine(flashCoroutine);

        flashCoroutine = StartCoroutine(FlashRoutine(color, duration));
    }

    private IEnumerator FlashRoutine(Color color, float duration)
    {
        // Each half lasts at least 0.01 s; the default 0.1 s gives 0.05 s up to full alpha and
        // 0.05 s back to clear, using the requested color in place of the image's own.
        float half = Mathf.Max(0.01f, duration * 0.5f);

        Color c = color;
        c.a = 0f;
        flashImage.color = c;

        // 淡入
        float t = 0f;
        while (t < half)
        {
            t += Time.unscaledDeltaTime;
            c.a = Mathf.Lerp(0f, 1f, t / half);
            flashImage.color = c;
            yield return null;
        }

        // 淡出
        t = 0f;
        while (t < half)
        {
            t += Time.unscaledDeltaTime;
            c.a = Mathf.Lerp(1f, 0f, t / half);
            flashImage.color = c;
            yield return null;
        }

        c.a = 0f;
        flashImage.color = c;
    }

    // 公开方法：

    public void FadeIn()
    {
        // FadeIn goes from opaque to clear, and FadeOut from clear to opaque.
        Fade(1f, 0f, defaultFadeDuration);
    }

    public void FadeOut()
    {
        Fade(0f, 1f, defaultFadeDuration);
    }

    public void FadeIn(float duration)
    {
        Fade(1f, 0f, duration);
    }

    public void FadeOut(float duration)
    {
        Fade(0f, 1f, duration);
    }

    public void FadeIn(float duration, System.Action onComplete)
    {
        StartFadeWithCallback(1f, 0f, duration, onComplete);
    }

    public void FadeOut(float duration, System.Action onComplete)
    {
        StartFadeWithCallback(0f, 1f, duration, onComplete);
    }

    private void Fade(float fromAlpha, float toAlpha, float duration)
    {
        if (fadeImage == null)
            return;

        if (fadeCoroutine != null)
            StopCoroutine(fadeCoroutine);

        fadeCoroutine = StartCoroutine(FadeRoutine(fromAlpha, toAlpha, duration));
    }

    private void StartFadeWithCallback(float fromAlpha, float toAlpha, float duration, System.Action onComplete)
    {
        if (fadeImage == null)
            return;

        if (fadeCoroutine != null)
            StopCoroutine(fadeCoroutine);

        fadeCoroutine = StartCoroutine(FadeRoutineWithCallback(fromAlpha, toAlpha, duration, onComplete));
    }

    // 内部协程，

    private IEnumerator FadeRoutine(float from, float to, float duration)
    {
        float t = 0f;

        // Only alpha is driven; the overlay keeps the RGB color set on the image.
        Color color = fadeImage.color;
        color.a = from;
        fadeImage.color = color;

        while (t < duration)
        {
            t += Time.unscaledDeltaTime;
            float k = duration <= 0f ? 1f : (t / duration);
            color.a = Mathf.Lerp(from, to, k);
            fadeImage.color = color;
            yield return null;
        }

        color.a = to;
        fadeImage.color = color;
    }

    private IEnumerator FadeRoutineWithCallback(float from, float to, float duration, System.Action onComplete)
    {
        yield return FadeRoutine(from, to, duration);
        // The callback runs once the final alpha has been applied.
        onComplete?.Invoke();
    }
}
