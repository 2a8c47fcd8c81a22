// Stand-in for UnityEngine (Resources: the host's prefabs, data files from src/Resources, blank placeholders for art).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Resources
    {
        /// The host's prefab list: a Resources path to the root scripts of the prefab found there.
        public static readonly Dictionary<string, SceneDefinition> Prefabs = new Dictionary<string, SceneDefinition>();
        static readonly Dictionary<string, GameObject> builtPrefabs = new Dictionary<string, GameObject>();
        /// The folder data files are read from: Resources/ beside the program.
        public static string DataFolder = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type type)
        {
            if (typeof(GameObject) == type || typeof(Component).IsAssignableFrom(type) || (type == typeof(Object) && Prefabs.ContainsKey(path)))
            {
                GameObject prefab = Prefab(path);
                if (prefab == null) return null;
                return type == typeof(GameObject) || type == typeof(Object) ? prefab : prefab.GetComponent(type);
            }
            string file = DataFile(path);
            if (type == typeof(Object) && file != null)
            {
                // An untyped load gets the asset stored there: the ScriptableObject named after the file, else its text.
                string assetName = Path.GetFileName(path);
                type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                    .FirstOrDefault(t => t.Name == assetName && typeof(ScriptableObject).IsAssignableFrom(t)) ?? typeof(TextAsset);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (file == null) return null;
                var so = (ScriptableObject)Activator.CreateInstance(type, true);
                JsonConvert.PopulateObject(File.ReadAllText(file), so, new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
                so.name = Path.GetFileName(path);
                return so;
            }
            if (type == typeof(TextAsset))
                return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            // A type that is neither a prefab, a ScriptableObject nor text gets a blank
            // placeholder named after the path, even when nothing is stored there; Unity returns
            // null when no asset is found.
            Type make = type.IsAbstract || type == typeof(Object) ? typeof(Texture2D) : type;
            var placeholder = (Object)Activator.CreateInstance(make, true);
            placeholder.name = Path.GetFileName(path);
            return placeholder;
        }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var r = new ResourceRequest();
            EngineLoop.Delay(0f, () => { r.loaded = Load(path, type); r.Complete(); });
            return r;
        }
        /// <summary>
        /// Empty in this stub; Unity frees the asset's memory here.
        /// </summary>
        public static void UnloadAsset(Object asset) { }
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            // Nothing is unloaded: the operation only completes after a zero delay, while Unity
            // unloads assets that nothing references.
            EngineLoop.Delay(0f, op.Complete);
            return op;
        }

        static string DataFile(string path)
        {
            foreach (string ext in new[] { ".json", ".txt", ".csv", ".xml", ".bytes", "" })
            {
                string f = Path.Combine(DataFolder, path + ext);
                if (File.Exists(f)) return f;
            }
            return null;
        }

        static GameObject Prefab(string path)
        {
            if (builtPrefabs.TryGetValue(path, out var go) && go) return go;
            if (!Prefabs.TryGetValue(path, out var def)) { Debug.LogWarning("Resources.Load: no prefab at " + path); return null; }
            GameObject root = SceneBuilder.Build(def, false, true).First();
            root.name = Path.GetFileName(path);
            return builtPrefabs[path] = root;
        }

        internal static void Reset() { builtPrefabs.Clear(); }
    }
}
