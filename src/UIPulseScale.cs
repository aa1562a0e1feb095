/*
 * Pulses a UI element's scale between two vectors every frame, following a sine wave over game
 * time.
 */
using UnityEngine;

public class UIPulseScale : MonoBehaviour
{
    [Header("Scale")]
    [SerializeField] Vector3 minScale = Vector3.one;
    [SerializeField] Vector3 maxScale = Vector3.one * 1.2f;

    [Header("Speed")]
    [SerializeField] float speed = 2f;

    RectTransform rect;

    void Awake()
    {
        rect = GetComponent<RectTransform>();
    }

    void Update()
    {
        // At speed 2 one full pulse takes pi seconds, about 3.14 s.
        float t = (Mathf.Sin(Time.time * speed) + 1f) * 0.5f; // 0-1
        rect.localScale = Vector3.Lerp(minScale, maxScale, t);
    }
}
