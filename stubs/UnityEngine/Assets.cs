// Stand-in for UnityEngine (assets: blank placeholders for art and sound, ScriptableObject, TextAsset, AsyncOperation).
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        public event Action<AsyncOperation> completed;
        /// <summary>
        /// Handlers added after this call never run here; Unity calls a handler at once if it is
        /// added after the operation has already completed.
        /// </summary>
        internal void Complete() { isDone = true; completed?.Invoke(this); }
    }
    public class ResourceRequest : AsyncOperation
    {
        internal Object loaded;
        public Object asset { get { return loaded; } }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only OnEnable is sent; Unity sends Awake and then OnEnable to a new ScriptableObject.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) { var o = (ScriptableObject)Activator.CreateInstance(type, true); Messages.Invoke(o, "OnEnable"); return o; }
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }
    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; internal set; } = "";
    }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, ETC_RGB4 = 34 }
    public class Texture : Object
    {
        public virtual int width { get; set; } = 1;
        public virtual int height { get; set; } = 1;
    }
    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain, bool linear) : this(width, height) { }
        /// <summary>
        /// Only checks that some bytes were given, and the size stays as it was; Unity decodes PNG
        /// or JPG data and resizes the texture to the image.
        /// </summary>
        public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
        // Lays the textures side by side in one row (scaled down as a whole to fit maximumAtlasSize); this texture takes
        // the atlas size and each rect is its texture's place in 0..1 atlas coordinates.
        public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize, bool makeNoLongerReadable)
        {
            int n = textures.Length;
            float w = 0f, h = 0f;
            for (int i = 0; i < n; i++) { w += (textures[i] != null ? textures[i].width : 0) + (i > 0 ? padding : 0); h = Math.Max(h, textures[i] != null ? textures[i].height : 0); }
            var rects = new Rect[n];
            float x = 0f;
            for (int i = 0; i < n; i++)
            {
                float tw = textures[i] != null ? textures[i].width : 0, th = textures[i] != null ? textures[i].height : 0;
                rects[i] = new Rect(w > 0f ? x / w : 0f, 0f, w > 0f ? tw / w : 0f, h > 0f ? th / h : 0f);
                x += tw + padding;
            }
            float scale = Math.Min(1f, maximumAtlasSize / Math.Max(Math.Max(w, h), 1f));
            width = Math.Max(1, (int)(w * scale)); height = Math.Max(1, (int)(h * scale));
            return rects;
        }
    }
    public class RenderTexture : Texture
    {
    }
    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; } = new Texture2D();
        public Vector2 pivot { get; internal set; }
        /// <summary>
        /// The rect is ignored and not kept; Unity's sprite holds that rect as its area of the
        /// texture.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture ?? new Texture2D(), pivot = pivot, name = texture?.name ?? "" }; }
    }
    public class Shader : Object
    {
    }
    public class Material : Object
    {
        public Material() { }
        public Material(Material source) { if (source != null) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; name = source.name; } }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        readonly System.Collections.Generic.Dictionary<string, object> props = new System.Collections.Generic.Dictionary<string, object>();
    }
    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector4[] tangents { get; set; } = new Vector4[0];
        public int vertexCount { get { return vertices != null ? vertices.Length : 0; } }
        public Vector2[] uv { get; set; } = new Vector2[0];
        public BoneWeight[] boneWeights { get; set; } = new BoneWeight[0];
        public Matrix4x4[] bindposes { get; set; } = new Matrix4x4[0];
    }
    public struct BoneWeight { public int boneIndex0, boneIndex1, boneIndex2, boneIndex3; public float weight0, weight1, weight2, weight3; }
    public class AudioClip : Object
    {
        /// <summary>
        /// Every clip is one second long unless set from inside the engine, whatever its sound data
        /// would be.
        /// </summary>
        public float length { get; internal set; } = 1f;
    }
    public class RuntimeAnimatorController : Object { }
}
