// Stand-in for UnityEngine.UI.LayoutUtility: a RectTransform's min, preferred and flexible sizes
// from its active ILayoutElements (highest layoutPriority wins; within it, the largest value).
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public static class LayoutUtility
    {
        public static float GetMinSize(RectTransform rect, int axis) { return axis == 0 ? GetMinWidth(rect) : GetMinHeight(rect); }
        public static float GetPreferredSize(RectTransform rect, int axis) { return axis == 0 ? GetPreferredWidth(rect) : GetPreferredHeight(rect); }
        public static float GetFlexibleSize(RectTransform rect, int axis) { return axis == 0 ? GetFlexibleWidth(rect) : GetFlexibleHeight(rect); }

        public static float GetMinWidth(RectTransform rect) { return GetLayoutProperty(rect, e => e.minWidth, 0); }
        public static float GetPreferredWidth(RectTransform rect) { return Mathf.Max(GetLayoutProperty(rect, e => e.minWidth, 0), GetLayoutProperty(rect, e => e.preferredWidth, 0)); }
        public static float GetFlexibleWidth(RectTransform rect) { return GetLayoutProperty(rect, e => e.flexibleWidth, 0); }
        public static float GetMinHeight(RectTransform rect) { return GetLayoutProperty(rect, e => e.minHeight, 0); }
        public static float GetPreferredHeight(RectTransform rect) { return Mathf.Max(GetLayoutProperty(rect, e => e.minHeight, 0), GetLayoutProperty(rect, e => e.preferredHeight, 0)); }
        public static float GetFlexibleHeight(RectTransform rect) { return GetLayoutProperty(rect, e => e.flexibleHeight, 0); }

        public static float GetLayoutProperty(RectTransform rect, Func<ILayoutElement, float> property, float defaultValue)
        {
            ILayoutElement source;
            return GetLayoutProperty(rect, property, defaultValue, out source);
        }

        public static float GetLayoutProperty(RectTransform rect, Func<ILayoutElement, float> property, float defaultValue, out ILayoutElement source)
        {
            source = null;
            if (rect == null) return 0;
            float value = defaultValue;
            int maxPriority = int.MinValue;
            foreach (var e in Active<ILayoutElement>(rect))
            {
                int priority = e.layoutPriority;
                if (priority < maxPriority) continue;
                float prop = property(e);
                if (prop < 0) continue;
                if (priority > maxPriority) { value = prop; maxPriority = priority; source = e; }
                else if (prop > value) { value = prop; source = e; }
            }
            return value;
        }

        // The components of the object that implement T.
        internal static List<T> All<T>(Component c) where T : class
        {
            var list = new List<T>();
            if (c == null) return list;
            foreach (var comp in c.GetComponents<Component>()) { var t = comp as T; if (t != null) list.Add(t); }
            return list;
        }

        // The components of the object that implement T and are active and enabled (or not Behaviours).
        internal static List<T> Active<T>(Component c) where T : class
        {
            var list = new List<T>();
            if (c == null) return list;
            foreach (var comp in c.GetComponents<Component>())
            {
                var t = comp as T;
                if (t == null) continue;
                var b = comp as Behaviour;
                if (b == null || b.isActiveAndEnabled) list.Add(t);
            }
            return list;
        }
    }
}
