// Stand-in for UnityEngine (Unity engine object model: GameObject).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal SceneManagement.Scene sceneRef;
        internal bool registered;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] types) : this(name, true)
        {
            foreach (Type t in types) AddComponent(t);
        }
        internal GameObject(string name, bool register)
        {
            this.name = name;
            sceneRef = SceneManagement.SceneManager.GetActiveScene();
            // Every object gets a RectTransform here, where a plain Unity GameObject gets a
            // Transform.
            AddComponentInternal(typeof(RectTransform));
            if (register) { registered = true; EngineLoop.Register(this); }
        }

        /// <summary>
        /// Still answers after the object is destroyed; Unity throws MissingReferenceException.
        /// </summary>
        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                for (Transform t = transform; t != null; t = t.parentInternal)
                    if (!t.gameObject.activeSelfValue) return false;
                return true;
            }
        }
        public SceneManagement.Scene scene { get { return sceneRef; } }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            bool now = activeInHierarchy;
            if (!was && now) Activate();
            else if (was && !now) Deactivate();
        }

        internal void Activate()
        {
            // An object made while its scene is being built wakes with the scene, not before it.
            for (Transform t = transform; t != null; t = t.parentInternal) if (!t.gameObject.registered) return;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && activeInHierarchy) mb.OnBecameActive();
            foreach (Transform child in transform.children.ToArray())
                if (child.gameObject.activeSelfValue && activeInHierarchy) child.gameObject.Activate();
        }

        internal void Deactivate()
        {
            foreach (Transform child in transform.children.ToArray())
                if (child.gameObject.activeSelfValue) child.gameObject.Deactivate();
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) mb.OnBecameInactive();
        }

        public Component AddComponent(Type type)
        {
            Component c = AddComponentInternal(type);
            if (registered) SceneBuilder.FillDefaults(c, false);
            if (registered && activeInHierarchy && c is MonoBehaviour mb) mb.OnBecameActive();
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        internal Component AddComponentInternal(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectRef = this;
            components.Add(c);
            return c;
        }

        internal void RemoveComponent(Component c) { components.Remove(c); }

        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var list = new List<Component>();
            Collect(this, type, includeInactive, list);
            return list.ToArray();
        }
        static void Collect(GameObject go, Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.components.Where(c => type.IsInstanceOfType(c) && !c.destroyed));
            foreach (Transform child in go.transform.children) Collect(child.gameObject, type, includeInactive, list);
        }
        public T GetComponentInParent<T>() { return GetComponentsInParent<T>(false).FirstOrDefault(); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (Transform t = transform; t != null; t = t.parentInternal)
                if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                received |= Messages.Send(mb, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split('/');
                foreach (GameObject root in EngineLoop.AllGameObjects().Where(g => g.transform.parentInternal == null && g.name == parts[0] && g.activeInHierarchy))
                {
                    Transform t = root.transform.Find(string.Join("/", parts.Skip(1)));
                    if (parts.Length == 1) return root;
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return EngineLoop.AllGameObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        internal GameObject CopyTree(Dictionary<object, object> map)
        {
            var copy = new GameObject(name, false);
            copy.components.Clear();
            map[this] = copy;
            copy.tag = tag; copy.layer = layer; copy.activeSelfValue = activeSelfValue;
            foreach (Component c in components)
            {
                if (c.destroyed) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObjectRef = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            Transform src = transform, dst = copy.transform;
            src.CopyLocalTo(dst);
            foreach (Transform child in src.children)
            {
                GameObject cg = child.gameObject.CopyTree(map);
                cg.transform.parentInternal = dst;
                dst.children.Add(cg.transform);
            }
            return copy;
        }

        internal void SetScene(SceneManagement.Scene s)
        {
            sceneRef = s;
            foreach (Transform child in transform.children) child.gameObject.SetScene(s);
        }

        internal void RegisterTree()
        {
            if (!registered) { registered = true; EngineLoop.Register(this); }
            foreach (Transform child in transform.children) { child.gameObject.sceneRef = sceneRef; child.gameObject.RegisterTree(); }
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (activeInHierarchy) Deactivate();
            foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyNow();
            Transform t = transform;
            t.parentInternal?.children.Remove(t);
            t.parentInternal = null;
            foreach (Component c in components.ToArray()) if (!(c is Transform)) c.DestroyComponent();
            t.destroyed = true;
            destroyed = true;
            EngineLoop.Unregister(this);
        }
    }

    static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        internal static MethodInfo[] Find(Type type, string name)
        {
            lock (cache)
            {
                if (cache.TryGetValue((type, name), out var m)) return m;
                var list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == name && !list.Any(y => y.GetBaseDefinition() == x.GetBaseDefinition())));
                return cache[(type, name)] = list.ToArray();
            }
        }

        internal static bool Send(MonoBehaviour mb, string name, object value)
        {
            foreach (MethodInfo m in Find(mb.GetType(), name))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0) { Call(mb, m, null); return true; }
                if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
                {
                    Call(mb, m, new[] { value });
                    return true;
                }
            }
            return false;
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                object r = m.Invoke(target, args);
                if (r is System.Collections.IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
                return r;
            }
            catch (TargetInvocationException ex)
            {
                EngineLoop.ReportException(ex.InnerException);
                return null;
            }
        }

        /// Calls a Unity message with no arguments, or the one-argument form with the given value.
        internal static void Invoke(object mb, string name, params object[] args)
        {
            foreach (MethodInfo m in Find(mb.GetType(), name))
            {
                if (m.GetParameters().Length != args.Length) continue;
                Call(mb, m, args.Length == 0 ? null : args);
                return;
            }
        }
    }
}
