/*
 * Cuts a see-through rectangle in a full-screen overlay by sizing four panels around a target
 * RectTransform. ApplyHole converts the target's corners into overlay-local space and grows that
 * rectangle by the padding. It then stretches the top and bottom panels across the full width
 * above and below the hole, and fits the left and right panels between them at the hole's height.
 * SetRect hides any panel that ends up too thin, and ClearHole hides all four.
 */
using UnityEngine;

public class HoleMask4Sides : MonoBehaviour
{
    [Header("Overlay Rect (full screen panel)")]
    [SerializeField] private RectTransform overlayRect;   // Overlay 的 RectTransform（全屏）
    [Header("Padding (optional)")]
    [SerializeField] private Vector2 padding = new Vector2(0, 0);

    [Header("4 Masks Rects")]
    [SerializeField] private RectTransform top;
    [SerializeField] private RectTransform bottom;
    [SerializeField] private RectTransform left;
    [SerializeField] private RectTransform right;

    private void Awake()
    {
        // Without an assigned overlay, this component's own transform is used, so it must sit on a
        // UI object.
        if (overlayRect == null) overlayRect = (RectTransform)transform;
    }
    public void SetPadding(Vector2 p) => padding = p;

    /// <summary>
    /// Does nothing if either reference is missing, so the previous panel layout stays; call again
    /// whenever the target moves.
    /// </summary>
    public void ApplyHole(RectTransform holeTarget)
    {
        if (overlayRect == null || holeTarget == null) return;

        // 把 holeTarget 的边界转换到 overlayRect 的本地坐标系
        Rect hole = GetRectInOverlaySpace(overlayRect, holeTarget);

        // 加 padding（左右各半）
        hole.xMin -= padding.x * 0.5f;
        hole.xMax += padding.x * 0.5f;
        hole.yMin -= padding.y * 0.5f;
        hole.yMax += padding.y * 0.5f;

        // The overlay's rect is measured from its pivot, the same space GetRectInOverlaySpace
        // returns, so hole and full edges compare directly.
        Rect full = overlayRect.rect; // overlay 自己的本地矩形（以 pivot 为原点）

        // Top
        SetRect(top,
            x: full.xMin,
            y: hole.yMax,
            w: full.width,
            h: full.yMax - hole.yMax);

        // Bottom
        SetRect(bottom,
            x: full.xMin,
            y: full.yMin,
            w: full.width,
            h: hole.yMin - full.yMin);

        // Left（夹在 top/bottom 之间）
        SetRect(left,
            x: full.xMin,
            y: hole.yMin,
            w: (hole.xMin - full.xMin),
            h: hole.height);

        // Right
        SetRect(right,
            x: hole.xMax,
            y: hole.yMin,
            w: (full.xMax - hole.xMax),
            h: hole.height);
    }

    // 用四角世界坐标计算 target 的 Rect（在 overlay 本地空间）
    private static Rect GetRectInOverlaySpace(RectTransform overlay, RectTransform target)
    {
        // Corner 0 is taken as the minimum and corner 2 as the maximum, which holds while the
        // target is not rotated or mirrored relative to the overlay.
        Vector3[] worldCorners = new Vector3[4];
        target.GetWorldCorners(worldCorners); // 左下、左上、右上、右下（世界空间）
        for (int i = 0; i < 4; i++)
        {
            worldCorners[i] = overlay.InverseTransformPoint(worldCorners[i]);
        }

        float minX = worldCorners[0].x;
        float minY = worldCorners[0].y;
        float maxX = worldCorners[2].x;
        float maxY = worldCorners[2].y;

        return Rect.MinMaxRect(minX, minY, maxX, maxY);
    }

    private static void SetRect(RectTransform rt, float x, float y, float w, float h)
    {
        if (rt == null) return;

        // w/h 可能为负或过小（当 hole 覆盖整个屏幕或大于屏幕时），clamp 到 >= 0
        w = Mathf.Max(0f, w);
        h = Mathf.Max(0f, h);

        // 尺寸过小时隐藏该 mask
        rt.gameObject.SetActive(w > 0.01f && h > 0.01f);
        if (!rt.gameObject.activeSelf) return;

        // With centered anchors, anchoredPosition is measured from the parent's center; this
        // matches overlay space when the panels are children of an overlay whose pivot is
        // centered.
        rt.anchorMin = rt.anchorMax = new Vector2(0.5f, 0.5f);
        rt.pivot = new Vector2(0.5f, 0.5f);

        // 在“以中心为原点”的坐标系里设置
        float cx = x + w * 0.5f;
        float cy = y + h * 0.5f;

        rt.anchoredPosition = new Vector2(cx, cy);
        rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, w);
        rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, h);
    }

    public void SetHole(RectTransform holeTarget)
    {
        ApplyHole(holeTarget);
    }

    /// <summary>
    /// Only hides the panels and leaves their sizes alone; the next ApplyHole reactivates whichever
    /// panels have a usable size.
    /// </summary>
    public void ClearHole()
    {
        if (top != null) top.gameObject.SetActive(false);
        if (bottom != null) bottom.gameObject.SetActive(false);
        if (left != null) left.gameObject.SetActive(false);
        if (right != null) right.gameObject.SetActive(false);
    }
}
