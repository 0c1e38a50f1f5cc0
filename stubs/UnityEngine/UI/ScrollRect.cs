// Stand-in for UnityEngine.UI.ScrollRect: a drag moves the content's anchoredPosition by the
// pointer's movement (rubber-banded past the edges when Elastic, stopped there when Clamped);
// LateUpdate runs inertia and the elastic spring-back; onValueChanged reports the normalized
// position whenever the content moves. Bounds are taken in the content's parent, which is the
// viewport as Unity's template builds it.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's ScrollRect, this class is not a canvas or layout element, so layout passes
    /// never reach it. The scrollbar visibility and spacing settings are stored but never used to
    /// hide scrollbars or resize the viewport.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        public enum ScrollbarVisibility { Permanent, AutoHide, AutoHideAndExpandViewport }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] RectTransform m_Content;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;
        [SerializeField] MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] float m_Elasticity = 0.1f;
        [SerializeField] bool m_Inertia = true;
        [SerializeField] float m_DecelerationRate = 0.135f;
        [SerializeField] float m_ScrollSensitivity = 1f;
        [SerializeField] RectTransform m_Viewport;
        [SerializeField] Scrollbar m_HorizontalScrollbar;
        [SerializeField] Scrollbar m_VerticalScrollbar;
        [SerializeField] ScrollbarVisibility m_HorizontalScrollbarVisibility;
        [SerializeField] ScrollbarVisibility m_VerticalScrollbarVisibility;
        [SerializeField] float m_HorizontalScrollbarSpacing;
        [SerializeField] float m_VerticalScrollbarSpacing;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        protected Vector2 m_ContentStartPosition = Vector2.zero;
        [NonSerialized] Vector2 m_PointerStartLocalCursor, m_Velocity, m_PrevPosition, m_PrevContentSize, m_PrevViewSize, m_FramePosition;
        [NonSerialized] bool m_Dragging, m_Scrolling, m_HasPrev;

        protected ScrollRect() { }

        public RectTransform content { get { return m_Content; } set { m_Content = value; m_HasPrev = false; EnsurePrev(); } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
        public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }
        public float elasticity { get { return m_Elasticity; } set { m_Elasticity = value; } }
        public bool inertia { get { return m_Inertia; } set { m_Inertia = value; } }
        public float decelerationRate { get { return m_DecelerationRate; } set { m_DecelerationRate = value; } }
        public float scrollSensitivity { get { return m_ScrollSensitivity; } set { m_ScrollSensitivity = value; } }
        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
        public ScrollbarVisibility horizontalScrollbarVisibility { get { return m_HorizontalScrollbarVisibility; } set { m_HorizontalScrollbarVisibility = value; } }
        public ScrollbarVisibility verticalScrollbarVisibility { get { return m_VerticalScrollbarVisibility; } set { m_VerticalScrollbarVisibility = value; } }
        public float horizontalScrollbarSpacing { get { return m_HorizontalScrollbarSpacing; } set { m_HorizontalScrollbarSpacing = value; } }
        public float verticalScrollbarSpacing { get { return m_VerticalScrollbarSpacing; } set { m_VerticalScrollbarSpacing = value; } }
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

        public Scrollbar horizontalScrollbar
        {
            get { return m_HorizontalScrollbar; }
            set
            {
                if (m_HorizontalScrollbar != null) m_HorizontalScrollbar.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition);
                m_HorizontalScrollbar = value;
                if (m_HorizontalScrollbar != null && isActiveAndEnabled) m_HorizontalScrollbar.onValueChanged.AddListener(SetHorizontalNormalizedPosition);
            }
        }

        public Scrollbar verticalScrollbar
        {
            get { return m_VerticalScrollbar; }
            set
            {
                if (m_VerticalScrollbar != null) m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
                m_VerticalScrollbar = value;
                if (m_VerticalScrollbar != null && isActiveAndEnabled) m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);
            }
        }

        protected RectTransform viewRect { get { return m_Viewport != null ? m_Viewport : transform as RectTransform; } }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
        }

        public float horizontalNormalizedPosition { get { return GetNormalizedPosition(0); } set { SetNormalizedPosition(value, 0); } }
        public float verticalNormalizedPosition { get { return GetNormalizedPosition(1); } set { SetNormalizedPosition(value, 1); } }

        void SetHorizontalNormalizedPosition(float value) { SetNormalizedPosition(value, 0); }
        void SetVerticalNormalizedPosition(float value) { SetNormalizedPosition(value, 1); }

        public override bool IsActive() { return base.IsActive() && m_Content != null; }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (m_HorizontalScrollbar != null) m_HorizontalScrollbar.onValueChanged.AddListener(SetHorizontalNormalizedPosition);
            if (m_VerticalScrollbar != null) m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);
            EnsurePrev();
        }

        protected override void OnDisable()
        {
            if (m_HorizontalScrollbar != null) m_HorizontalScrollbar.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition);
            if (m_VerticalScrollbar != null) m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
            m_Dragging = false;
            m_Scrolling = false;
            m_Velocity = Vector2.zero;
            base.OnDisable();
        }

        // The view's rect and the content's rect, both in the view's space; content smaller than
        // the view is grown to it around its pivot, as Unity does.
        Rect viewBounds { get { var v = viewRect; return v != null ? v.rect : new Rect(); } }

        Rect contentBounds
        {
            get
            {
                // The content's scale and rotation are ignored here; Unity maps the content's
                // world corners into the view's space, so a scaled content gets scaled bounds
                // there.
                if (m_Content == null) return new Rect();
                var parent = m_Content.parent as RectTransform;
                Rect pr = parent != null ? parent.rect : viewBounds;
                Vector2 aMin = m_Content.anchorMin, aMax = m_Content.anchorMax, pivot = m_Content.pivot, ap = m_Content.anchoredPosition;
                float x = pr.xMin + pr.width * (aMin.x + (aMax.x - aMin.x) * pivot.x) + ap.x;
                float y = pr.yMin + pr.height * (aMin.y + (aMax.y - aMin.y) * pivot.y) + ap.y;
                Rect r = m_Content.rect, view = viewBounds;
                var b = new Rect(x + r.xMin, y + r.yMin, r.width, r.height);
                if (b.width < view.width) { b.x -= (view.width - b.width) * pivot.x; b.width = view.width; }
                if (b.height < view.height) { b.y -= (view.height - b.height) * pivot.y; b.height = view.height; }
                return b;
            }
        }

        float GetNormalizedPosition(int axis)
        {
            Rect c = contentBounds, v = viewBounds;
            if (c.size[axis] <= v.size[axis] || Mathf.Approximately(c.size[axis], v.size[axis]))
                return v.min[axis] > c.min[axis] ? 1f : 0f;
            return (v.min[axis] - c.min[axis]) / (c.size[axis] - v.size[axis]);
        }

        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null) return;
            // Bounds are read as they stand; Unity first forces a canvas update when its layout is
            // not yet rebuilt, so content awaiting a layout pass gives stale bounds here.
            EnsurePrev();
            Rect c = contentBounds, v = viewBounds;
            float hiddenLength = c.size[axis] - v.size[axis];
            float contentMin = v.min[axis] - value * hiddenLength;
            Vector2 ap = m_Content.anchoredPosition;
            float newPosition = ap[axis] + contentMin - c.min[axis];
            if (Mathf.Abs(ap[axis] - newPosition) > 0.01f)
            {
                ap[axis] = newPosition;
                m_Content.anchoredPosition = ap;
                m_Velocity[axis] = 0f;
            }
            CheckValueChanged();
        }

        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            if (m_Content == null) return;
            EnsurePrev();
            if (!m_Horizontal) position.x = m_Content.anchoredPosition.x;
            if (!m_Vertical) position.y = m_Content.anchoredPosition.y;
            if (position != m_Content.anchoredPosition) m_Content.anchoredPosition = position;
            CheckValueChanged();
        }

        Vector2 CalculateOffset(Vector2 delta)
        {
            var offset = Vector2.zero;
            if (m_MovementType == MovementType.Unrestricted) return offset;
            Rect c = contentBounds, v = viewBounds;
            Vector2 min = c.min + delta, max = c.max + delta;
            if (m_Horizontal)
            {
                if (min.x > v.xMin) offset.x = v.xMin - min.x;
                else if (max.x < v.xMax) offset.x = v.xMax - max.x;
            }
            if (m_Vertical)
            {
                if (max.y < v.yMax) offset.y = v.yMax - max.y;
                else if (min.y > v.yMin) offset.y = v.yMin - min.y;
            }
            return offset;
        }

        static float RubberDelta(float overStretching, float viewSize)
        {
            // Unity's version has no check for an empty view and divides by its size.
            if (viewSize <= 0f) return 0f;
            return (1 - (1 / ((Mathf.Abs(overStretching) * 0.55f / viewSize) + 1))) * viewSize * Mathf.Sign(overStretching);
        }

        public virtual void StopMovement() { m_Velocity = Vector2.zero; }

        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive()) return;
            Vector2 delta = data.scrollDelta;
            delta.y *= -1;
            if (m_Vertical && !m_Horizontal) { if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y)) delta.y = delta.x; delta.x = 0; }
            if (m_Horizontal && !m_Vertical) { if (Mathf.Abs(delta.y) > Mathf.Abs(delta.x)) delta.x = delta.y; delta.y = 0; }
            if (data.IsScrolling()) m_Scrolling = true;
            Vector2 position = m_Content.anchoredPosition + delta * m_ScrollSensitivity;
            if (m_MovementType == MovementType.Clamped) position += CalculateOffset(position - m_Content.anchoredPosition);
            SetContentAnchoredPosition(position);
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_Velocity = Vector2.zero;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            EnsurePrev();
            m_PointerStartLocalCursor = Vector2.zero;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out m_PointerStartLocalCursor);
            m_ContentStartPosition = m_FramePosition = m_Content.anchoredPosition;
            m_Dragging = true;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_Dragging = false;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            Vector2 localCursor;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out localCursor)) return;
            Vector2 position = m_ContentStartPosition + (localCursor - m_PointerStartLocalCursor);
            Vector2 offset = CalculateOffset(position - m_Content.anchoredPosition);
            position += offset;
            if (m_MovementType == MovementType.Elastic)
            {
                Rect v = viewBounds;
                if (offset.x != 0) position.x -= RubberDelta(offset.x, v.width);
                if (offset.y != 0) position.y -= RubberDelta(offset.y, v.height);
            }
            SetContentAnchoredPosition(position);
        }

        protected virtual void LateUpdate()
        {
            if (m_Content == null) return;
            EnsurePrev();
            float deltaTime = Time.unscaledDeltaTime;
            Vector2 offset = CalculateOffset(Vector2.zero);
            if (deltaTime > 0f && !m_Dragging && (offset != Vector2.zero || m_Velocity != Vector2.zero))
            {
                Vector2 position = m_Content.anchoredPosition;
                for (int axis = 0; axis < 2; axis++)
                {
                    if (m_MovementType == MovementType.Elastic && offset[axis] != 0)
                    {
                        float speed = m_Velocity[axis];
                        float smoothTime = m_Scrolling ? m_Elasticity * 3f : m_Elasticity;
                        position[axis] = Mathf.SmoothDamp(m_Content.anchoredPosition[axis], m_Content.anchoredPosition[axis] + offset[axis], ref speed, smoothTime, Mathf.Infinity, deltaTime);
                        if (Mathf.Abs(speed) < 1) speed = 0;
                        m_Velocity[axis] = speed;
                    }
                    else if (m_Inertia)
                    {
                        m_Velocity[axis] *= Mathf.Pow(m_DecelerationRate, deltaTime);
                        if (Mathf.Abs(m_Velocity[axis]) < 1) m_Velocity[axis] = 0;
                        position[axis] += m_Velocity[axis] * deltaTime;
                    }
                    else m_Velocity[axis] = 0;
                }
                if (m_MovementType == MovementType.Clamped) position += CalculateOffset(position - m_Content.anchoredPosition);
                SetContentAnchoredPosition(position);
            }
            if (m_Dragging && m_Inertia && deltaTime > 0f)
            {
                Vector2 newVelocity = (m_Content.anchoredPosition - m_FramePosition) / deltaTime;
                m_Velocity = Vector2.Lerp(m_Velocity, newVelocity, deltaTime * 10);
            }
            m_FramePosition = m_Content.anchoredPosition;
            CheckValueChanged();
            m_Scrolling = false;
        }

        void EnsurePrev() { if (!m_HasPrev && m_Content != null) UpdatePrevData(); }

        void UpdatePrevData()
        {
            m_PrevPosition = m_Content.anchoredPosition;
            m_PrevContentSize = m_Content.rect.size;
            var v = viewRect;
            m_PrevViewSize = v != null ? v.rect.size : Vector2.zero;
            m_HasPrev = true;
        }

        // Raises onValueChanged (and moves the scrollbars) when the content moved or a size changed.
        void CheckValueChanged()
        {
            // Every content move calls this straight away, so onValueChanged fires inside the
            // setter, drag or scroll that moved the content; Unity's ScrollRect raises it only
            // from LateUpdate.
            if (m_Content == null) return;
            if (!m_HasPrev) { UpdatePrevData(); return; }
            var v = viewRect;
            if (m_Content.anchoredPosition == m_PrevPosition && m_Content.rect.size == m_PrevContentSize && (v == null || v.rect.size == m_PrevViewSize)) return;
            UpdatePrevData();
            UpdateScrollbars();
            m_OnValueChanged.Invoke(normalizedPosition);
        }

        void UpdateScrollbars()
        {
            Rect c = contentBounds, v = viewBounds;
            if (m_HorizontalScrollbar != null)
            {
                // The handle size ignores how far elastic content is pulled past an edge; Unity
                // shrinks it by that overshoot.
                m_HorizontalScrollbar.size = c.width > 0 ? Mathf.Clamp01(v.width / c.width) : 1f;
                m_HorizontalScrollbar.SetValueWithoutNotify(horizontalNormalizedPosition);
            }
            if (m_VerticalScrollbar != null)
            {
                m_VerticalScrollbar.size = c.height > 0 ? Mathf.Clamp01(v.height / c.height) : 1f;
                m_VerticalScrollbar.SetValueWithoutNotify(verticalNormalizedPosition);
            }
        }
    }
}
