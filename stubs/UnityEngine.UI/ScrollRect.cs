// Stand-in for UnityEngine.UI (Unity's ScrollRect: content, scroll position and velocity as values; no dragging or layout).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        public enum ScrollbarVisibility { Permanent, AutoHide, AutoHideAndExpandViewport }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] RectTransform m_Content;
        [SerializeField] RectTransform m_Viewport;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        [SerializeField] Vector2 m_Normalized = new Vector2(0f, 1f);
        Vector2 m_Velocity;
        bool m_Dragging;

        // A scroll view made from Unity's UI menu holds Viewport/Content; one made headless gets them on first use.
        public RectTransform content
        {
            get
            {
                if (m_Content == null && gameObject != null)
                {
                    var port = new GameObject("Viewport");
                    port.transform.SetParent(transform, false);
                    var c = new GameObject("Content");
                    c.transform.SetParent(port.transform, false);
                    m_Viewport = (RectTransform)port.transform;
                    m_Content = (RectTransform)c.transform;
                }
                return m_Content;
            }
            set { m_Content = value; }
        }
        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public float elasticity { get; set; } = 0.1f;
        public bool inertia { get; set; } = true;
        public float decelerationRate { get; set; } = 0.135f;
        public float scrollSensitivity { get; set; } = 1f;
        public Scrollbar horizontalScrollbar { get; set; }
        public Scrollbar verticalScrollbar { get; set; }
        public ScrollbarVisibility horizontalScrollbarVisibility { get; set; }
        public ScrollbarVisibility verticalScrollbarVisibility { get; set; }
        public float horizontalScrollbarSpacing { get; set; }
        public float verticalScrollbarSpacing { get; set; }
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public Vector2 normalizedPosition
        {
            get { return m_Normalized; }
            set { SetNormalized(new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y))); }
        }
        public float horizontalNormalizedPosition
        {
            get { return m_Normalized.x; }
            set { SetNormalized(new Vector2(Mathf.Clamp01(value), m_Normalized.y)); }
        }
        public float verticalNormalizedPosition
        {
            get { return m_Normalized.y; }
            set { SetNormalized(new Vector2(m_Normalized.x, Mathf.Clamp01(value))); }
        }

        void SetNormalized(Vector2 v)
        {
            if (v.x == m_Normalized.x && v.y == m_Normalized.y) return;
            m_Normalized = v;
            if (horizontalScrollbar != null) horizontalScrollbar.SetValueWithoutNotify(v.x);
            if (verticalScrollbar != null) verticalScrollbar.SetValueWithoutNotify(v.y);
            m_OnValueChanged.Invoke(v);
        }

        public virtual void StopMovement() { m_Velocity = Vector2.zero; }
        public virtual void Rebuild(CanvasUpdate executing) { }
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { m_Velocity = Vector2.zero; }
        public virtual void OnBeginDrag(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left && IsActive()) m_Dragging = true; }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { m_Dragging = false; }
        public virtual void OnScroll(PointerEventData data) { }
        protected override void OnDisable() { m_Dragging = false; m_Velocity = Vector2.zero; base.OnDisable(); }
    }
}
