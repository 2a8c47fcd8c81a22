// Stand-in for UnityEngine.EventSystems (event system, pointer data, handler interfaces, UIBehaviour: headless, no input device).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { }
    public interface IPointerExitHandler : IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { }
    public interface IInitializePotentialDragHandler : IEventSystemHandler { }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { }
    public interface ICancelHandler : IEventSystemHandler { }

    public abstract class AbstractEventData
    {
        protected bool m_Used;
        public virtual void Reset() { m_Used = false; }
    }

    public class BaseEventData : AbstractEventData
    {
        readonly EventSystem m_EventSystem;
        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { eligibleForClick = false; pointerId = -1; }

        public List<GameObject> hovered = new List<GameObject>();
        public bool eligibleForClick { get; set; }
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public InputButton button { get; set; }
        GameObject press;
        public override string ToString() { return "Position: " + position + " delta: " + delta + " pointerId: " + pointerId; }
    }

    public struct RaycastResult
    {
        GameObject m_GameObject;
        public GameObject gameObject { get { return m_GameObject; } set { m_GameObject = value; } }
        public BaseRaycaster module;
        public float distance;
        public float index;
        public int depth;
        public int sortingLayer;
        public int sortingOrder;
        public Vector3 worldPosition;
        public Vector3 worldNormal;
        public Vector2 screenPosition;
        public override string ToString() { return "Name: " + gameObject + " depth: " + depth + " sortingOrder: " + sortingOrder; }
    }

    /// <summary>
    /// Unity declares Raycast and eventCamera on this class; here it is empty, and RaycastAll only
    /// uses it to fill in the result's module.
    /// </summary>
    public abstract class BaseRaycaster : UIBehaviour
    {
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        GameObject selected;

        // Every UI scene of the game carries an EventSystem; the host's scenes list only the game's root scripts,
        // so one is made on first use when the scene has none.
        public static EventSystem current
        {
            get
            {
                systems.RemoveAll(s => s == null);
                if (systems.Count > 0) return systems[0];
                // Unity's getter gives null when no EventSystem is enabled; this one adds a
                // GameObject with a new EventSystem instead.
                var go = new GameObject("EventSystem");
                return go.AddComponent<EventSystem>();
            }
            set
            {
                if (value == null) return;
                systems.Remove(value);
                systems.Insert(0, value);
            }
        }

        public GameObject lastSelectedGameObject { get; private set; }
        public bool alreadySelecting { get; private set; }

        protected override void OnEnable() { if (!systems.Contains(this)) systems.Add(this); }
        protected override void OnDisable() { systems.Remove(this); }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (alreadySelecting) { Debug.LogError("Attempting to select " + selected + "while already selecting an object."); return; }
            if (selected == this.selected) return;
            alreadySelecting = true;
            try
            {
                // Every component with the handler is called here, enabled or not; Unity sends
                // through ExecuteEvents, which skips behaviours that are not active and enabled.
                if (this.selected != null)
                    foreach (IDeselectHandler h in this.selected.GetComponents<IDeselectHandler>()) h.OnDeselect(pointer);
                lastSelectedGameObject = this.selected;
                this.selected = selected;
                if (selected != null)
                    foreach (ISelectHandler h in selected.GetComponents<ISelectHandler>()) h.OnSelect(pointer);
            }
            finally { alreadySelecting = false; }
        }

        // Hit-tests the active graphics that take raycasts at the event's screen position (a screen-space canvas,
        // where a UI element's world position is its screen position), topmost first.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            var hits = new List<(UI.Graphic g, int order, int index)>();
            int index = 0;
            // Only UI graphics are tested, by walking every root; Unity's RaycastAll asks each
            // active raycaster, so without a GraphicRaycaster it finds no UI, and a
            // PhysicsRaycaster adds 3D hits.
            foreach (GameObject root in EngineLoop.Roots()) Collect(root.transform, eventData.position, hits, ref index);
            foreach (var h in hits.OrderByDescending(h => h.order).ThenByDescending(h => h.index))
            {
                raycastResults.Add(new RaycastResult
                {
                    gameObject = h.g.gameObject,
                    module = h.g.GetComponentInParent<BaseRaycaster>(),
                    index = raycastResults.Count,
                    depth = h.index,
                    sortingOrder = h.order,
                    screenPosition = eventData.position,
                    worldPosition = h.g.transform.position
                });
            }
        }

        static void Collect(Transform t, Vector2 point, List<(UI.Graphic, int, int)> hits, ref int index)
        {
            if (!t.gameObject.activeInHierarchy) return;
            foreach (UI.Graphic g in t.GetComponents<UI.Graphic>())
            {
                index++;
                if (!g.enabled || !g.raycastTarget || !BlocksRaycasts(t)) continue;
                if (!(t is RectTransform rt)) continue;
                var corners = new Vector3[4];
                rt.GetWorldCorners(corners);
                float xMin = Math.Min(corners[0].x, corners[2].x), xMax = Math.Max(corners[0].x, corners[2].x);
                float yMin = Math.Min(corners[0].y, corners[2].y), yMax = Math.Max(corners[0].y, corners[2].y);
                // A hit is the bare rectangle here; Unity's GraphicRaycaster also lets
                // ICanvasRaycastFilter components, such as masks or an Image's alpha hit test,
                // turn away a point inside it.
                if (point.x < xMin || point.x > xMax || point.y < yMin || point.y > yMax) continue;
                Canvas canvas = g.canvas;
                hits.Add((g, canvas != null ? canvas.sortingOrder : 0, index));
            }
            for (int i = 0; i < t.childCount; i++) Collect(t.GetChild(i), point, hits, ref index);
        }

        static bool BlocksRaycasts(Transform t)
        {
            for (; t != null; t = t.parent)
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!g.blocksRaycasts) return false;
                    if (g.ignoreParentGroups) return true;
                }
            return true;
        }

        public override string ToString() { return "EventSystem selected: " + selected; }
    }
}
