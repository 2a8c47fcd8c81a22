// Stand-in for UnityEngine (Unity engine maths).
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace UnityEngine
{
    [Serializable]
    public struct Rect
    {
        float m_XMin, m_YMin, m_Width, m_Height;

        public Rect(float x, float y, float width, float height) { m_XMin = x; m_YMin = y; m_Width = width; m_Height = height; }

        public float x { get { return m_XMin; } set { m_XMin = value; } }
        public float y { get { return m_YMin; } set { m_YMin = value; } }
        public float width { get { return m_Width; } set { m_Width = value; } }
        public float height { get { return m_Height; } set { m_Height = value; } }
        /// <summary>
        /// Unity also lets xMin, yMin, xMax and yMax be set, moving that edge; here they are
        /// read-only.
        /// </summary>
        [JsonIgnore] public float xMin { get { return m_XMin; } }
        [JsonIgnore] public float yMin { get { return m_YMin; } }
        [JsonIgnore] public float xMax { get { return m_XMin + m_Width; } }
        [JsonIgnore] public float yMax { get { return m_YMin + m_Height; } }
        [JsonIgnore] public Vector2 center { get { return new Vector2(m_XMin + m_Width / 2f, m_YMin + m_Height / 2f); } }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
        }
    }
}
