// Stand-in for UnityEngine (the UI module's engine side: Canvas and CanvasGroup; values only).
using System;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;
        public int sortingOrder { get; set; }
        public bool isRootCanvas { get { return rootCanvas == this; } }
        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Transform t = transform.parent; t != null; t = t.parent)
                    if (t.GetComponent<Canvas>() is Canvas c) root = c;
                return root;
            }
        }

        static readonly System.Collections.Generic.List<Canvas> s_All = new System.Collections.Generic.List<Canvas>();
        Canvas() { s_All.Add(this); }

        // As Unity drives it, a root overlay canvas covers the screen wherever it sits, so the world position of
        // anything on it is in screen pixels.
        internal static void Layout()
        {
            foreach (Canvas c in EngineLoop.Live(s_All))
                if (c.renderMode == RenderMode.ScreenSpaceOverlay && c.isRootCanvas)
                {
                    c.transform.SetPositionAndRotation(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f), Quaternion.identity);
                    if (c.transform is RectTransform rect) rect.sizeDelta = new Vector2(Screen.width, Screen.height);
                }
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }
}
