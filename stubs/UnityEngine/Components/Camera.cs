// Stand-in for UnityEngine (Camera with a plain pinhole projection over the screen size, ReflectionProbe, RenderSettings; nothing is drawn).
using System;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public int cullingMask { get; set; } = -1;
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        float aspectValue = -1f;
        public int pixelWidth { get { return Math.Max(1, (int)(TargetWidth * rect.width)); } }
        public int pixelHeight { get { return Math.Max(1, (int)(TargetHeight * rect.height)); } }
        public Rect pixelRect { get { return new Rect(rect.x * TargetWidth, rect.y * TargetHeight, pixelWidth, pixelHeight); } }
        float TargetWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        float TargetHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        // Pixels per unit of camera-space x/z (perspective) or x (orthographic) at the screen's half height.
        float Scale(float z)
        {
            float half = pixelHeight * 0.5f;
            if (orthographic) return half / orthographicSize;
            // A z of exactly zero is replaced by a tiny value so the division never fails, which
            // sends points in the camera plane far off screen.
            return half / (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0) / (z == 0f ? 1e-6f : z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float s = Scale(p.z);
            Rect pr = pixelRect;
            return new Vector3(pr.x + pr.width * 0.5f + p.x * s, pr.y + pr.height * 0.5f + p.y * s, p.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float s = Scale(position.z);
            Rect pr = pixelRect;
            var p = new Vector3((position.x - pr.x - pr.width * 0.5f) / s, (position.y - pr.y - pr.height * 0.5f) / s, position.z);
            return transform.position + transform.rotation * p;
        }

        static readonly System.Collections.Generic.List<Camera> s_All = new System.Collections.Generic.List<Camera>();
        Camera() { s_All.Add(this); }
        // The cameras of the running scenes.
        internal static Camera[] Live() { return EngineLoop.Live(s_All); }

        // A point in front of the camera, between its clip planes and inside its screen rectangle.
        internal bool Sees(Vector3 point)
        {
            Vector3 v = WorldToViewportPoint(point);
            return v.z >= nearClipPlane && v.z <= farClipPlane && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f;
        }
        public Vector3 WorldToViewportPoint(Vector3 position) { return ScreenToViewportPoint(WorldToScreenPoint(position)); }
        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect pr = pixelRect;
            return new Vector3((position.x - pr.x) / pr.width, (position.y - pr.y) / pr.height, position.z);
        }
        public Ray ScreenPointToRay(Vector3 position)
        {
            if (orthographic)
            {
                Vector3 o = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
                return new Ray(o, transform.forward);
            }
            Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, 1f));
            Vector3 dir = far - transform.position;
            Vector3 near = transform.position + dir * nearClipPlane;
            return new Ray(near, dir);
        }
    }

    public sealed class ReflectionProbe : Behaviour
    {
        static int nextRender;
        /// <summary>
        /// Renders nothing and only hands out increasing numbers; Unity renders the probe and
        /// returns that render's ID.
        /// </summary>
        public int RenderProbe() { return ++nextRender; }
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
    }
}
