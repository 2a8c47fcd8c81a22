// Stand-in for UnityEngine.UI (Unity's UI graphics: Graphic, Text, Image, RawImage; values only, no rendering).
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        static Material s_DefaultUI;
        static Texture2D s_WhiteTexture;

        [SerializeField] protected Material m_Material;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;

        public static Material defaultGraphicMaterial { get { return s_DefaultUI ?? (s_DefaultUI = new Material { name = "Default UI Material" }); } }
        protected static Texture2D s_WhiteTex { get { return s_WhiteTexture ?? (s_WhiteTexture = new Texture2D(4, 4) { name = "UnityWhite" }); } }

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }
        public virtual Material material { get { return m_Material != null ? m_Material : defaultMaterial; } set { m_Material = value; } }
        public virtual Texture mainTexture { get { return s_WhiteTex; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public Canvas canvas
        {
            get
            {
                Canvas[] list = GetComponentsInParent<Canvas>(false);
                foreach (Canvas c in list) if (c.enabled) return c;
                return null;
            }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = string.IsNullOrEmpty(value) ? "" : value; }
        }
        /// <summary>
        /// Unity's Text returns its font's texture here; this stub has no font, so text always
        /// reports the shared white texture.
        /// </summary>
        public override Texture mainTexture { get { return s_WhiteTex; } }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }

        [SerializeField] Sprite m_Sprite;
        [SerializeField] Type m_Type = Type.Simple;
        [SerializeField] float m_FillAmount = 1f;
        Sprite m_OverrideSprite;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; } set { m_OverrideSprite = value; } }
        public Type type { get { return m_Type; } set { m_Type = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
        public override Texture mainTexture
        {
            get
            {
                Sprite s = overrideSprite;
                if (s == null) return material != null && material.mainTexture != null ? material.mainTexture : s_WhiteTex;
                return s.texture;
            }
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;

        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
        public override Texture mainTexture
        {
            get
            {
                if (m_Texture != null) return m_Texture;
                return material != null && material.mainTexture != null ? material.mainTexture : s_WhiteTex;
            }
        }
    }
}
