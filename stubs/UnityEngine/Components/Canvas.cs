// Stand-in for UnityEngine (the UI module's engine side: Canvas, CanvasGroup, CanvasRenderer and text layout enums; values only).
using System;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }
    [Flags] public enum AdditionalCanvasShaderChannels { None = 0, TexCoord1 = 1, TexCoord2 = 2, TexCoord3 = 4, Normal = 8, Tangent = 16 }

    [Serializable]
    public class RectOffset
    {
        [SerializeField] int m_Left, m_Right, m_Top, m_Bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { m_Left = left; m_Right = right; m_Top = top; m_Bottom = bottom; }
        public int left { get { return m_Left; } set { m_Left = value; } }
        public int right { get { return m_Right; } set { m_Right = value; } }
        public int top { get { return m_Top; } set { m_Top = value; } }
        public int bottom { get { return m_Bottom; } set { m_Bottom = value; } }
        public int horizontal { get { return m_Left + m_Right; } }
        public int vertical { get { return m_Top + m_Bottom; } }
        public override string ToString() { return "RectOffset (l:" + left + " r:" + right + " t:" + top + " b:" + bottom + ")"; }
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera { get; set; }
        public float planeDistance { get; set; } = 100f;
        public bool pixelPerfect { get; set; }
        public bool overrideSorting { get; set; }
        public bool overridePixelPerfect { get; set; }
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int targetDisplay { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public float referencePixelsPerUnit { get; set; } = 100f;
        public AdditionalCanvasShaderChannels additionalShaderChannels { get; set; }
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
        public Rect pixelRect { get { return new Rect(0f, 0f, Screen.width, Screen.height); } }
        public static void ForceUpdateCanvases() { }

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
        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) { return blocksRaycasts; }
    }

    public sealed class CanvasRenderer : Component
    {
        Color color = Color.white;
        public bool cull { get; set; }
        public bool cullTransparentMesh { get; set; }
        public bool hasPopInstruction { get; set; }
        public int materialCount { get; set; }
        public int absoluteDepth { get { return -1; } }
        public void SetColor(Color c) { color = c; }
        public Color GetColor() { return color; }
        public void SetAlpha(float a) { color.a = a; }
        public float GetAlpha() { return color.a; }
        public void SetMaterial(Material material, int index) { }
        public void SetTexture(Texture texture) { }
        public void Clear() { }
    }
}
