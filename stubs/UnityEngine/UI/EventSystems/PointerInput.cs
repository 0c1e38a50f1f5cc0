// Not Unity's: the stand-in's touch screen, for the player and the tests. It sends pointer events
// through ExecuteEvents to the handlers on the given object itself, the way Unity's input module
// does for a finger on that object. Each call returns whether any handler took an event. An object
// that is inactive, or under a CanvasGroup that does not block raycasts, cannot be touched.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public static class PointerInput
    {
        // Pointers held down by Press until Release, by object; their data goes on to the drag.
        static readonly Dictionary<GameObject, PointerEventData> s_Held = new Dictionary<GameObject, PointerEventData>();

        public static bool IsHeld(GameObject go) { return go != null && s_Held.ContainsKey(go); }

        // Whether a touch can reach the object: active, and no CanvasGroup above it blocks raycasts off.
        public static bool CanReach(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            for (var t = go.transform; t != null; t = t.parent)
            {
                bool stop = false;
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!g.blocksRaycasts) return false;
                    stop |= g.ignoreParentGroups;
                }
                if (stop) break;
            }
            return true;
        }

        static int FreePointerId()
        {
            var gone = new List<GameObject>();
            foreach (var go in s_Held.Keys) if (go == null) gone.Add(go);
            foreach (var go in gone) s_Held.Remove(go);
            int id = 0;
            while (true)
            {
                bool used = false;
                foreach (var d in s_Held.Values) used |= d.pointerId == id;
                if (!used) return id;
                id++;
            }
        }

        static PointerEventData NewData(GameObject go)
        {
            Vector2 pos = go.transform.position;
            var hit = new RaycastResult { gameObject = go, screenPosition = pos, worldPosition = go.transform.position, worldNormal = new Vector3(0f, 0f, -1f) };
            return new PointerEventData(EventSystem.current)
            {
                pointerId = FreePointerId(), button = PointerEventData.InputButton.Left,
                position = pos, pressPosition = pos, pointerCurrentRaycast = hit, pointerPressRaycast = hit,
            };
        }

        static void Down(GameObject go, PointerEventData d, ref bool took)
        {
            d.eligibleForClick = true;
            d.delta = Vector2.zero;
            d.dragging = false;
            d.useDragThreshold = true;
            d.pressPosition = d.position;
            d.pointerPressRaycast = d.pointerCurrentRaycast;
            d.clickCount = 1;
            d.clickTime = Time.unscaledTime;
            d.rawPointerPress = go;
            d.pointerPress = go;
            took |= ExecuteEvents.Execute(go, d, ExecuteEvents.pointerDownHandler);
        }

        static void Up(GameObject go, PointerEventData d, ref bool took)
        {
            took |= ExecuteEvents.Execute(go, d, ExecuteEvents.pointerUpHandler);
            d.eligibleForClick = false;
            d.pointerPress = null;
            d.rawPointerPress = null;
        }

        // A tap: pointer down, up and click on the object.
        public static bool Click(GameObject go)
        {
            if (!CanReach(go)) return false;
            var d = NewData(go);
            bool took = false;
            Down(go, d, ref took);
            took |= ExecuteEvents.Execute(go, d, ExecuteEvents.pointerUpHandler);
            if (d.eligibleForClick) took |= ExecuteEvents.Execute(go, d, ExecuteEvents.pointerClickHandler);
            d.eligibleForClick = false;
            d.pointerPress = null;
            d.rawPointerPress = null;
            return took;
        }

        // A finger put down on the object and held: pointer enter, then down.
        public static bool Press(GameObject go)
        {
            if (!CanReach(go) || s_Held.ContainsKey(go)) return false;
            var d = NewData(go);
            s_Held[go] = d;
            bool took = false;
            d.pointerEnter = go;
            d.hovered.Add(go);
            took |= ExecuteEvents.Execute(go, d, ExecuteEvents.pointerEnterHandler);
            Down(go, d, ref took);
            return took;
        }

        // The held finger lifted: pointer up, then exit. An object not pressed gets a fresh pointer.
        public static bool Release(GameObject go)
        {
            if (go == null) return false;
            PointerEventData d;
            if (s_Held.TryGetValue(go, out d)) s_Held.Remove(go);
            else if (CanReach(go)) d = NewData(go);
            else return false;
            bool took = false;
            Up(go, d, ref took);
            took |= ExecuteEvents.Execute(go, d, ExecuteEvents.pointerExitHandler);
            d.pointerEnter = null;
            d.hovered.Clear();
            return took;
        }

        // A drag across the object by delta (screen pixels), as a finger does it: put down unless the
        // object is already held, initialize-potential-drag and begin drag at the start, one drag
        // step to start + delta, end drag, and lifted again if it was put down here. It goes on
        // from a held finger's position when the object is pressed.
        public static bool Drag(GameObject go, Vector2 delta)
        {
            if (!CanReach(go)) return false;
            bool held = s_Held.ContainsKey(go);
            bool took = !held && Press(go);
            var d = s_Held[go];
            d.pointerDrag = go;
            d.delta = Vector2.zero;
            took |= ExecuteEvents.Execute(go, d, ExecuteEvents.initializePotentialDrag);
            took |= ExecuteEvents.Execute(go, d, ExecuteEvents.beginDragHandler);
            d.dragging = true;
            d.eligibleForClick = false;
            d.position += delta;
            d.delta = delta;
            d.pointerCurrentRaycast = new RaycastResult { gameObject = go, screenPosition = d.position, worldPosition = go.transform.position };
            took |= ExecuteEvents.Execute(go, d, ExecuteEvents.dragHandler);
            took |= ExecuteEvents.Execute(go, d, ExecuteEvents.endDragHandler);
            d.dragging = false;
            d.pointerDrag = null;
            if (!held) took |= Release(go);
            return took;
        }

        // A mouse-wheel or two-finger scroll over the object.
        public static bool Scroll(GameObject go, Vector2 scrollDelta)
        {
            if (!CanReach(go)) return false;
            var d = NewData(go);
            d.scrollDelta = scrollDelta;
            return ExecuteEvents.Execute(go, d, ExecuteEvents.scrollHandler);
        }
    }
}
