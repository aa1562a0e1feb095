/*
 * Each frame it pushes inspector padding into a HoleMask4Sides and reapplies the hole, so the
 * cutout follows a moving or resized target.
 */
using UnityEngine;
using UnityEngine.UI;

public class HoleMaskTester : MonoBehaviour
{
    [SerializeField] private HoleMask4Sides mask;
    [SerializeField] private RectTransform holeTarget;
    [SerializeField] private Vector2 padding = new Vector2(20f, 20f);

    void Reset()
    {
        mask = GetComponent<HoleMask4Sides>();
    }

    void Update()
    {
        if (mask == null || holeTarget == null) return;
        mask.SetPadding(padding);
        mask.ApplyHole(holeTarget);
    }
}
