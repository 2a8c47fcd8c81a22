// Stand-in for UnityEngine.SceneManagement (scene loading from the host's scene list).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal static readonly Scene DontDestroy = new Scene { name = "DontDestroyOnLoad", buildIndex = -1, handle = -1 };
        internal int handle;
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded { get { int h = handle; return SceneManager.loaded.Any(s => s.handle == h); } }
        public bool IsValid() { return handle != 0; }
        public GameObject[] GetRootGameObjects()
        {
            int h = handle;
            return EngineLoop.Roots().Where(g => g.scene.handle == h).ToArray();
        }
        public static bool operator ==(Scene a, Scene b) { return a.handle == b.handle; }
        public static bool operator !=(Scene a, Scene b) { return a.handle != b.handle; }
        public override bool Equals(object o) { return o is Scene s && s.handle == handle; }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        /// The host's scene list: name to the root scripts it starts. The first is the scene the player starts in.
        public static readonly List<KeyValuePair<string, SceneDefinition>> Scenes = new List<KeyValuePair<string, SceneDefinition>>();
        internal static readonly List<Scene> loaded = new List<Scene>();
        static readonly List<(AsyncOperation op, Action run)> pending = new List<(AsyncOperation, Action)>();
        static Scene active;
        static int nextHandle = 1;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene() { return active; }
        public static Scene GetSceneByName(string name) { return loaded.FirstOrDefault(s => s.name == name); }
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            Scene old = active; active = scene;
            activeSceneChanged?.Invoke(old, scene);
            return true;
        }

        static int IndexOf(string name)
        {
            int i = Scenes.FindIndex(p => p.Key == name);
            if (i < 0) throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            return i;
        }

        public static void LoadScene(string name) { LoadScene(name, LoadSceneMode.Single); }
        /// As in Unity, the load itself happens at the start of the next frame.
        public static void LoadScene(string name, LoadSceneMode mode)
        {
            int index = IndexOf(name);
            pending.Add((new AsyncOperation(), () => Load(index, mode)));
        }
        public static AsyncOperation UnloadSceneAsync(string name)
        {
            var op = new AsyncOperation();
            // The returned operation is never null here, and a scene that is the only one loaded
            // is unloaded like any other, leaving no active scene; Unity instead refuses to unload
            // the last loaded scene and returns null for a scene it can't unload.
            pending.Add((op, () => Unload(GetSceneByName(name))));
            return op;
        }

        static void Unload(Scene scene)
        {
            if (!scene.isLoaded) return;
            GameObject[] roots = scene.GetRootGameObjects();
            // Unity disables every object of the unloading scene before it destroys any.
            foreach (GameObject go in roots) if (go.activeInHierarchy) go.Deactivate();
            foreach (GameObject go in roots) go.DestroyNow();
            loaded.RemoveAll(s => s.handle == scene.handle);
            if (active.handle == scene.handle) active = loaded.FirstOrDefault();
            sceneUnloaded?.Invoke(scene);
        }

        /// Loads a scene now; the host uses it for the first scene.
        public static void Load(int index, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (Scene s in loaded.ToArray()) Unload(s);
            var scene = new Scene { name = Scenes[index].Key, buildIndex = index, handle = nextHandle++ };
            loaded.Add(scene);
            Scene old = active;
            active = scene;
            // Every load writes this log line, which Unity's own scene loading does not.
            Debug.Log("Scene loaded: " + scene.name);
            List<GameObject> roots = SceneBuilder.Build(Scenes[index].Value, true);
            foreach (GameObject go in roots) go.SetScene(scene);
            if (mode == LoadSceneMode.Additive && old.IsValid() && old.isLoaded) active = old;
            Time.levelLoadTime = Time.time;
            foreach (GameObject go in roots) if (go.activeInHierarchy) go.Activate();
            if (old != active) activeSceneChanged?.Invoke(old, active);
            sceneLoaded?.Invoke(scene, mode);
        }

        internal static void ProcessPending()
        {
            if (pending.Count == 0) return;
            var list = pending.ToArray();
            pending.Clear();
            foreach (var p in list)
            {
                p.run();
                p.op.Complete();
            }
        }

        internal static void Reset()
        {
            loaded.Clear(); pending.Clear(); active = default(Scene);
            sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null;
        }
    }
}
