// Stand-in for UnityEngine.UI (Unity's ScrollRect: content, scroll position and velocity as values; no dragging or layout).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        [SerializeField] RectTransform m_Content;
        [SerializeField] RectTransform m_Viewport;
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

        public virtual void OnBeginDrag(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left && IsActive()) m_Dragging = true; }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { m_Dragging = false; }
        protected override void OnDisable() { m_Dragging = false; m_Velocity = Vector2.zero; base.OnDisable(); }
    }
}
