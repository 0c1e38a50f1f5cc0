// Stand-in for UnityEngine.UI.Scrollbar: value in [0, 1] (stepped by numberOfSteps), size, and
// onValueChanged raised when the value changes; the handle's anchors follow value and size.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Scrollbar : Selectable, IDragHandler, IInitializePotentialDragHandler
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        [Serializable] public class ScrollEvent : UnityEvent<float> { }

        [SerializeField] RectTransform m_HandleRect;
        [SerializeField] Direction m_Direction = Direction.LeftToRight;
        [SerializeField] float m_Value;
        [SerializeField] float m_Size = 0.2f;
        [SerializeField] int m_NumberOfSteps;
        [SerializeField] ScrollEvent m_OnValueChanged = new ScrollEvent();

        protected Scrollbar() { }

        public RectTransform handleRect { get { return m_HandleRect; } set { m_HandleRect = value; UpdateVisuals(); } }
        public Direction direction { get { return m_Direction; } set { m_Direction = value; UpdateVisuals(); } }
        public float size { get { return m_Size; } set { m_Size = Mathf.Clamp01(value); UpdateVisuals(); } }
        public int numberOfSteps { get { return m_NumberOfSteps; } set { m_NumberOfSteps = value; Set(m_Value); UpdateVisuals(); } }
        public ScrollEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        float stepSize { get { return m_NumberOfSteps > 1 ? 1f / (m_NumberOfSteps - 1) : 0.1f; } }

        public float value
        {
            get { float v = m_Value; if (m_NumberOfSteps > 1) v = Mathf.Round(v * (m_NumberOfSteps - 1)) / (m_NumberOfSteps - 1); return v; }
            set { Set(value); }
        }

        public virtual void SetValueWithoutNotify(float input) { Set(input, false); }

        void Set(float input, bool sendCallback = true)
        {
            float current = m_Value;
            m_Value = Mathf.Clamp01(input);
            if (current == value) return;
            UpdateVisuals();
            if (sendCallback) m_OnValueChanged.Invoke(value);
        }

        protected override void OnEnable() { base.OnEnable(); Set(m_Value, false); UpdateVisuals(); }

        int axis { get { return m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft ? 0 : 1; } }
        bool reverseValue { get { return m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom; } }

        void UpdateVisuals()
        {
            if (m_HandleRect == null) return;
            Vector2 min = Vector2.zero, max = Vector2.one;
            float movement = Mathf.Clamp01(value) * (1f - size);
            if (reverseValue) { min[axis] = 1f - movement - size; max[axis] = 1f - movement; }
            else { min[axis] = movement; max[axis] = movement + size; }
            m_HandleRect.anchorMin = min;
            m_HandleRect.anchorMax = max;
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { eventData.useDragThreshold = false; }

        /// <summary>
        /// Moves the value by the pointer's delta divided by the part of the handle area the handle
        /// does not cover. Unity's Scrollbar instead places the handle from the pointer's position
        /// in that area. Its clicks on the track also step the value toward the click, and this
        /// stub does neither.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable() || eventData.button != PointerEventData.InputButton.Left) return;
            var area = m_HandleRect != null ? m_HandleRect.parent as RectTransform : transform as RectTransform;
            if (area == null) return;
            float remaining = area.rect.size[axis] * (1f - size);
            if (remaining <= 0f) return;
            float step = eventData.delta[axis] / remaining;
            value = Mathf.Clamp01(value + (reverseValue ? -step : step));
        }
    }
}
