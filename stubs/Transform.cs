// Stand-in for Unity's Transform and RectTransform: the hierarchy, and rectangle geometry for point
// anchors without rotation. Written from the game's calls; not Unity's code.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentRef;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent => parentRef;
        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            parentRef?.children.Remove(this);
            parentRef = newParent;
            newParent?.children.Add(this);
        }

        /// <summary>
        /// Finds a child by name, or a descendant by a path such as "Panel/Button".
        /// </summary>
        public Transform Find(string path)
        {
            Transform found = this;
            foreach (string part in path.Split('/'))
            {
                found = found.children.FirstOrDefault(c => c.name == part);
                if (found is null) return null;
            }
            return found;
        }

        /// <summary>
        /// Where this transform's origin lies in its parent's space.
        /// </summary>
        internal virtual Vector3 Origin => localPosition;

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 local = Origin + Vector3.Scale(localScale, point);
            return parent == null ? local : parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 d = (parent == null ? point : parent.InverseTransformPoint(point)) - Origin;
            return new Vector3(d.x / localScale.x, d.y / localScale.y, d.z / localScale.z);
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        /// <summary>
        /// The local rectangle, with the pivot at the origin.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

        /// <summary>
        /// The anchor point in the parent's rectangle, moved by anchoredPosition.
        /// </summary>
        internal override Vector3 Origin
        {
            get
            {
                if (!(parent is RectTransform rectParent)) return anchoredPosition;
                Rect area = rectParent.rect;
                return new Vector2(area.xMin + anchorMin.x * area.width, area.yMin + anchorMin.y * area.height) +
                       anchoredPosition;
            }
        }

        /// <summary>
        /// Fills bottom-left, top-left, top-right, bottom-right in world space.
        /// </summary>
        public void GetWorldCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin));
            corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax));
            corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal) sizeDelta.x = size;
            else sizeDelta.y = size;
        }
    }
}
