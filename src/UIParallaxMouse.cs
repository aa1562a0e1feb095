/*
 * Moves UI layers toward an offset from their starting anchored positions as the mouse moves away
 * from screen center. Each layer is scaled by its own strength and smoothed with SmoothDamp.
 * Positions are recorded in Awake and restored when the component is disabled.
 */
using System;
using UnityEngine;

public class UIParallaxMouse : MonoBehaviour
{
    [Serializable]
    public class Layer
    {
        public RectTransform rect;
        [HideInInspector] public Vector2 origin;
        /// <summary>
        /// velocity is the per-layer SmoothDamp state and is zeroed on each reset.
        /// </summary>
        [HideInInspector] public Vector2 velocity;

        public float strength = 20f;
    }

    [Header("Layers")]
    [SerializeField] private Layer[] layers;

    [Header("Behavior")]
    [SerializeField] private float smoothTime = 0.08f;
    [SerializeField] private float maxOffset = 40f;
    [SerializeField] private bool invertX = false;
    [SerializeField] private bool invertY = true; // optional

    [Header("Input")]
    [SerializeField] private bool onlyWhenMouseInsideGameView = true;

    private void Awake()
    {
        if (layers == null) return;
        for (int i = 0; i < layers.Length; i++)
        {
            // A layer whose rect is assigned after Awake keeps its origin at zero.
            if (layers[i].rect != null)
                layers[i].origin = layers[i].rect.anchoredPosition;
        }
    }
    private void OnDisable()
    {
        ResetToOrigin();
    }

    private void Update()
    {
        if (layers == null || layers.Length == 0)
            return;

        // Optional: ignore if mouse outside the game view
        if (onlyWhenMouseInsideGameView)
        {
            // Outside the window the layers keep their last position instead of drifting.
            if (Input.mousePosition.x < 0 || Input.mousePosition.x > Screen.width ||
                Input.mousePosition.y < 0 || Input.mousePosition.y > Screen.height)
                return;
        }

        // 鼠标归一化
        Vector2 mousePos = Input.mousePosition;
        Vector2 center = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
        Vector2 p = mousePos - center;
        // Maps the mouse to -1..1 around the center: on a 1920-wide screen, x 1440 gives (1440 -
        // 960) / 960 = 0.5.
        p.x /= (Screen.width * 0.5f);
        p.y /= (Screen.height * 0.5f);

        p.x = Mathf.Clamp(p.x, -1f, 1f);
        p.y = Mathf.Clamp(p.y, -1f, 1f);

        if (invertX) p.x *= -1f;
        if (invertY) p.y *= -1f;

        for (int i = 0; i < layers.Length; i++)
        {
            var layer = layers[i];
            if (layer.rect == null) continue;

            Vector2 offset = p * layer.strength;

            // Strength 20 with p.x 0.5 gives a 10-pixel offset; maxOffset caps each axis for every
            // layer, so strength 100 at the screen edge still moves only 40.
            offset.x = Mathf.Clamp(offset.x, -maxOffset, maxOffset);
            offset.y = Mathf.Clamp(offset.y, -maxOffset, maxOffset);

            Vector2 target = layer.origin + offset;

            Vector2 current = layer.rect.anchoredPosition;
            layer.rect.anchoredPosition = Vector2.SmoothDamp(current, target, ref layer.velocity, smoothTime);
        }
    }

    public void ResetToOrigin()
    {
        if (layers == null) return;
        for (int i = 0; i < layers.Length; i++)
        {
            if (layers[i].rect == null) continue;
            layers[i].rect.anchoredPosition = layers[i].origin;
            layers[i].velocity = Vector2.zero;
        }
    }
}
