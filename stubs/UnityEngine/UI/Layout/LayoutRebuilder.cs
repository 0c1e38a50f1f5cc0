// Stand-in for UnityEngine.UI.LayoutRebuilder: lays out a layout root as Unity does (horizontal
// sizes bottom-up then set top-down, then vertical). Marked roots wait for the canvas update
// (Canvas.ForceUpdateCanvases); a layout controller whose rect or set of children changed since
// its last layout marks itself then too.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class LayoutRebuilder
    {
        static readonly List<RectTransform> s_Pending = new List<RectTransform>();
        static readonly Dictionary<Component, int> s_Tracked = new Dictionary<Component, int>();

        public static void MarkLayoutForRebuild(RectTransform rect)
        {
            if (rect == null) return;
            var root = rect;
            while (true)
            {
                var parent = root.parent as RectTransform;
                if (parent == null || LayoutUtility.Active<ILayoutGroup>(parent).Count == 0) break;
                root = parent;
            }
            if (root == rect && LayoutUtility.Active<ILayoutController>(root).Count == 0) return;
            if (!s_Pending.Contains(root)) s_Pending.Add(root);
        }

        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null) return;
            PerformLayoutCalculation(layoutRoot, e => e.CalculateLayoutInputHorizontal());
            PerformLayoutControl(layoutRoot, c => c.SetLayoutHorizontal());
            PerformLayoutCalculation(layoutRoot, e => e.CalculateLayoutInputVertical());
            PerformLayoutControl(layoutRoot, c => c.SetLayoutVertical());
            foreach (var c in new List<Component>(s_Tracked.Keys))
                if (c != null && c.transform is RectTransform rt && IsUnder(rt, layoutRoot)) s_Tracked[c] = Signature(rt);
        }

        static bool IsUnder(Transform t, Transform root) { for (; t != null; t = t.parent) if (t == root) return true; return false; }

        static void PerformLayoutControl(RectTransform rect, Action<ILayoutController> action)
        {
            if (rect == null) return;
            var controllers = LayoutUtility.Active<ILayoutController>(rect);
            if (controllers.Count == 0) return;
            foreach (var c in controllers) if (c is ILayoutSelfController) action(c);
            foreach (var c in controllers) if (!(c is ILayoutSelfController)) action(c);
            for (int i = 0; i < rect.childCount; i++) PerformLayoutControl(rect.GetChild(i) as RectTransform, action);
        }

        static void PerformLayoutCalculation(RectTransform rect, Action<ILayoutElement> action)
        {
            if (rect == null) return;
            var elements = LayoutUtility.Active<ILayoutElement>(rect);
            // Only a LayoutGroup keeps the walk going past a rect with no active layout element;
            // Unity accepts any component implementing ILayoutGroup here, enabled or not.
            if (elements.Count == 0 && rect.GetComponent<LayoutGroup>() == null) return;
            for (int i = 0; i < rect.childCount; i++) PerformLayoutCalculation(rect.GetChild(i) as RectTransform, action);
            foreach (var e in elements) action(e);
        }

        // Layout controllers (groups and fitters) follow changes of their rect and children.
        internal static void Track(Component controller) { if (controller != null) s_Tracked[controller] = 0; }
        internal static void Untrack(Component controller) { s_Tracked.Remove(controller); }

        static int Signature(RectTransform rt)
        {
            var h = new HashCode();
            h.Add(rt.rect.size);
            for (int i = 0; i < rt.childCount; i++)
            {
                var c = rt.GetChild(i);
                h.Add(System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(c));
                h.Add(c.gameObject.activeSelf);
            }
            return h.ToHashCode();
        }

        internal static void PerformPendingRebuilds()
        {
            foreach (var c in new List<Component>(s_Tracked.Keys))
            {
                if (c == null) { s_Tracked.Remove(c); continue; }
                var rt = c.transform as RectTransform;
                if (rt != null && s_Tracked[c] != Signature(rt)) MarkLayoutForRebuild(rt);
            }
            // Roots are rebuilt in the order they were marked; Unity's canvas update sorts layout
            // rebuilds by hierarchy depth, so shallower roots go first.
            var roots = s_Pending.ToArray();
            s_Pending.Clear();
            foreach (var root in roots)
                if (root != null && root.gameObject.activeInHierarchy) ForceRebuildLayoutImmediate(root);
        }
    }
}
