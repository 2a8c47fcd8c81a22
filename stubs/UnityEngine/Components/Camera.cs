// Stand-in for UnityEngine (Camera with a plain pinhole projection over the screen size, Light, ReflectionProbe, RenderSettings; nothing is drawn).
using System;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum LightType { Spot = 0, Directional = 1, Point = 2, Area = 3 }
    public enum LightShadows { None = 0, Hard = 1, Soft = 2 }
    public enum LightRenderMode { Auto, ForcePixel, ForceVertex }
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }

    public sealed class Camera : Behaviour
    {
        public enum MonoOrStereoscopicEye { Left, Right, Mono }

        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")); }
        }
        public static Camera current { get { return null; } }
        public static Camera[] allCameras { get { return Object.FindObjectsOfType<Camera>(); } }
        public static int allCamerasCount { get { return allCameras.Length; } }

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public int eventMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture { get; set; }
        public DepthTextureMode depthTextureMode { get; set; }
        public bool useOcclusionCulling { get; set; } = true;
        public bool allowHDR { get; set; }
        public bool allowMSAA { get; set; } = true;
        public int targetDisplay { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        float aspectValue = -1f;
        public float aspect { get { return aspectValue > 0f ? aspectValue : (float)pixelWidth / pixelHeight; } set { aspectValue = value; } }
        public void ResetAspect() { aspectValue = -1f; }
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
        public Vector3 ViewportToWorldPoint(Vector3 position) { return ScreenToWorldPoint(ViewportToScreenPoint(position)); }
        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect pr = pixelRect;
            return new Vector3((position.x - pr.x) / pr.width, (position.y - pr.y) / pr.height, position.z);
        }
        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect pr = pixelRect;
            return new Vector3(pr.x + position.x * pr.width, pr.y + position.y * pr.height, position.z);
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
        public Ray ViewportPointToRay(Vector3 position) { return ScreenPointToRay(ViewportToScreenPoint(position)); }
        public void Render() { }
        public void RenderWithShader(Shader shader, string replacementTag) { }
        public void SetReplacementShader(Shader shader, string replacementTag) { }
        public void ResetReplacementShader() { }
    }

    public sealed class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float bounceIntensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public float spotAngle { get; set; } = 30f;
        public LightShadows shadows { get; set; }
        public float shadowStrength { get; set; } = 1f;
        public int cullingMask { get; set; } = -1;
        public LightRenderMode renderMode { get; set; }
    }

    public sealed class ReflectionProbe : Behaviour
    {
        static int nextRender;
        public float intensity { get; set; } = 1f;
        public int importance { get; set; } = 1;
        public Vector3 size { get; set; } = new Vector3(10f, 10f, 10f);
        public Vector3 center { get; set; }
        public int resolution { get; set; } = 128;
        public Texture texture { get; set; }
        public Bounds bounds { get { return new Bounds(transform.position + center, size); } }
        public int RenderProbe() { return ++nextRender; }
        public int RenderProbe(RenderTexture targetTexture) { return ++nextRender; }
        public bool IsFinishedRendering(int renderId) { return true; }
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static Color ambientSkyColor { get { return ambientLight; } set { ambientLight = value; } }
        public static float ambientIntensity { get; set; } = 1f;
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static float fogDensity { get; set; } = 0.01f;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
        public static Material skybox { get; set; }
        public static Light sun { get; set; }
        public static float reflectionIntensity { get; set; } = 1f;
    }
}
