// Stand-in for UnityEngine.UI (Unity's UI layout and canvas helpers: settings kept as values; no layout is computed).
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public interface ILayoutElement { }
    public interface ILayoutController { }
    public interface ILayoutGroup : ILayoutController { }

    public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
    }

    public class CanvasScaler : UIBehaviour
    {
        [SerializeField] Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
        public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; } }
    }
}
