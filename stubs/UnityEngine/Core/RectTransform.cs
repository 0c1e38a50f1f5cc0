// Stand-in for UnityEngine.RectTransform: a Transform placed by anchors, pivot, anchoredPosition
// and sizeDelta inside the parent's rect; localPosition follows from them, as in Unity.
using System;

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }

        Vector2 anchorMinValue = new Vector2(0.5f, 0.5f), anchorMaxValue = new Vector2(0.5f, 0.5f);
        Vector2 pivotValue = new Vector2(0.5f, 0.5f), sizeDeltaValue = new Vector2(100f, 100f), anchoredValue;

        RectTransform() { }

        public Vector2 anchorMin { get { return anchorMinValue; } set { anchorMinValue = value; hasChanged = true; } }
        public Vector2 anchorMax { get { return anchorMaxValue; } set { anchorMaxValue = value; hasChanged = true; } }
        public Vector2 pivot { get { return pivotValue; } set { pivotValue = value; hasChanged = true; } }
        public Vector2 sizeDelta { get { return sizeDeltaValue; } set { sizeDeltaValue = value; hasChanged = true; } }
        public Vector2 anchoredPosition { get { return anchoredValue; } set { anchoredValue = value; hasChanged = true; } }
        public Vector3 anchoredPosition3D
        {
            get { return new Vector3(anchoredValue.x, anchoredValue.y, localPositionValue.z); }
            set { anchoredValue = new Vector2(value.x, value.y); localPositionValue.z = value.z; hasChanged = true; }
        }

        public Vector2 offsetMin
        {
            get { return new Vector2(anchoredValue.x - sizeDeltaValue.x * pivotValue.x, anchoredValue.y - sizeDeltaValue.y * pivotValue.y); }
            set
            {
                var d = value - offsetMin;
                sizeDelta = sizeDeltaValue - d;
                anchoredPosition = anchoredValue + new Vector2(d.x * (1f - pivotValue.x), d.y * (1f - pivotValue.y));
            }
        }
        public Vector2 offsetMax
        {
            get { return new Vector2(anchoredValue.x + sizeDeltaValue.x * (1f - pivotValue.x), anchoredValue.y + sizeDeltaValue.y * (1f - pivotValue.y)); }
            set
            {
                var d = value - offsetMax;
                sizeDelta = sizeDeltaValue + d;
                anchoredPosition = anchoredValue + new Vector2(d.x * pivotValue.x, d.y * pivotValue.y);
            }
        }

        Rect ParentRect { get { var p = parentTransform as RectTransform; return p != null ? p.rect : new Rect(0f, 0f, 0f, 0f); } }

        /// <summary>The rect in local space: its size is the anchored span of the parent's rect plus sizeDelta.</summary>
        public Rect rect
        {
            get
            {
                var pr = ParentRect;
                float w = pr.width * (anchorMaxValue.x - anchorMinValue.x) + sizeDeltaValue.x;
                float h = pr.height * (anchorMaxValue.y - anchorMinValue.y) + sizeDeltaValue.y;
                return new Rect(-pivotValue.x * w, -pivotValue.y * h, w, h);
            }
        }

        // Where anchoredPosition (0,0) lies in the parent's space: the pivot-weighted point between the anchors.
        Vector2 AnchorReference()
        {
            var pr = ParentRect;
            float ax = anchorMinValue.x + (anchorMaxValue.x - anchorMinValue.x) * pivotValue.x;
            float ay = anchorMinValue.y + (anchorMaxValue.y - anchorMinValue.y) * pivotValue.y;
            return new Vector2(pr.x + pr.width * ax, pr.y + pr.height * ay);
        }

        internal override Vector3 GetLocalPosition()
        {
            var r = AnchorReference();
            return new Vector3(r.x + anchoredValue.x, r.y + anchoredValue.y, localPositionValue.z);
        }
        internal override void SetLocalPosition(Vector3 value)
        {
            var r = AnchorReference();
            anchoredValue = new Vector2(value.x - r.x, value.y - r.y);
            localPositionValue.z = value.z;
        }

        internal override void CopyPoseFrom(Transform source)
        {
            base.CopyPoseFrom(source);
            if (source is RectTransform rt)
            {
                anchorMinValue = rt.anchorMinValue; anchorMaxValue = rt.anchorMaxValue;
                pivotValue = rt.pivotValue; sizeDeltaValue = rt.sizeDeltaValue; anchoredValue = rt.anchoredValue;
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            var pr = ParentRect;
            if (axis == Axis.Horizontal) sizeDelta = new Vector2(size - pr.width * (anchorMaxValue.x - anchorMinValue.x), sizeDeltaValue.y);
            else sizeDelta = new Vector2(sizeDeltaValue.x, size - pr.height * (anchorMaxValue.y - anchorMinValue.y));
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            bool vertical = edge == Edge.Top || edge == Edge.Bottom;
            bool far = edge == Edge.Top || edge == Edge.Right;
            float anchor = far ? 1f : 0f;
            if (vertical)
            {
                anchorMinValue.y = anchorMaxValue.y = anchor;
                sizeDeltaValue.y = size;
                anchoredValue.y = far ? -inset - size * (1f - pivotValue.y) : inset + size * pivotValue.y;
            }
            else
            {
                anchorMinValue.x = anchorMaxValue.x = anchor;
                sizeDeltaValue.x = size;
                anchoredValue.x = far ? -inset - size * (1f - pivotValue.x) : inset + size * pivotValue.x;
            }
            hasChanged = true;
        }

        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            if (fourCornersArray == null || fourCornersArray.Length < 4) { Debug.LogError("Calling GetLocalCorners with an array that is null or has less than 4 elements."); return; }
            var r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            if (fourCornersArray == null || fourCornersArray.Length < 4) return;
            for (int i = 0; i < 4; i++) fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
        }

        /// <summary>
        /// Empty in this stub, because rect and localPosition are worked out again on every read;
        /// in Unity this forces a recalculation of the RectTransform's internal data.
        /// </summary>
        public void ForceUpdateRectTransforms() { }
    }
}
