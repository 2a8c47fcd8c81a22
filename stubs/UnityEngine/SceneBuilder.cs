// Stand-in for UnityEngine (the scene and prefab deserializer: builds the root scripts the host lists).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// What the host lists for a scene or a prefab: the root scripts it holds, and the editor-set values a job needs.
    public sealed class SceneDefinition
    {
        public Type[] Roots = new Type[0];
        /// Game component types whose made-up objects start active (as a scene that shows them open).
        public Type[] ActiveTypes = new Type[0];
        /// Sets the values the scene's author set in the editor; runs after building, before anything wakes.
        public Action<SceneBuilder> Setup;

        public SceneDefinition(params Type[] roots) { Roots = roots; }
    }

    public sealed class SceneBuilder
    {
        readonly List<GameObject> built = new List<GameObject>();
        readonly List<GameObject> roots = new List<GameObject>();
        bool prefab;
        readonly SceneDefinition definition;
        readonly bool register;

        SceneBuilder(SceneDefinition definition, bool register) { this.definition = definition; this.register = register; }

        /// The built object of the given type, active or not.
        public T Get<T>() where T : Component { return (T)Find(typeof(T)); }
        public IEnumerable<T> All<T>() where T : Component
        {
            return built.SelectMany(g => g.components).OfType<T>();
        }

        Component Find(Type type)
        {
            foreach (GameObject g in built)
                foreach (Component c in g.components)
                    if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        /// Builds a scene's roots, one object a script; a prefab (single) is one object holding all its scripts.
        internal static List<GameObject> Build(SceneDefinition def, bool register, bool single = false)
        {
            var b = new SceneBuilder(def, register) { prefab = single };
            var roots = b.roots;
            // Every listed script gets its object first, so a field that references one finds it; then the fields are filled.
            var listed = new List<Component>();
            foreach (Type t in def.Roots)
            {
                GameObject go = single && roots.Count > 0 ? roots[0] : new GameObject(t.Name, false);
                if (!roots.Contains(go)) { roots.Add(go); b.built.Add(go); }
                listed.Add(go.AddComponentInternal(t));
            }
            foreach (Component c in listed) b.Fill(c, c.GetType(), c, 0, true);
            def.Setup?.Invoke(b);
            if (register) foreach (GameObject go in roots) go.RegisterTree();
            return roots;
        }

        Component Attach(GameObject go, Type t)
        {
            Component c = go.AddComponentInternal(t);
            Fill(c, c.GetType(), c, 0, true);
            return c;
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return true;
        }

        static bool IsGameComponent(Type t)
        {
            return t.Assembly != typeof(Object).Assembly || !(t.Namespace ?? "").StartsWith("UnityEngine");
        }

        /// Unity's values for the fields of a new component: "" for strings, empty arrays and lists, new serializable classes.
        internal static void FillDefaults(Component c, bool references)
        {
            new SceneBuilder(null, false).Fill(c, c.GetType(), c, 0, references);
        }

        void Fill(object target, Type type, Component owner, int depth, bool refs)
        {
            if (depth > 7) return;
            IEnumerable<FieldInfo> fields = target is Component ? Object.InstanceFields(type) : type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            foreach (FieldInfo f in fields)
            {
                if (!IsSerialized(f) || f.GetValue(target) != null) continue;
                if (f.DeclaringType.Assembly == typeof(Object).Assembly && (f.DeclaringType.Namespace ?? "").StartsWith("UnityEngine")) continue;
                object v = DefaultFor(f.FieldType, f.Name, owner, depth, refs);
                if (v != null) f.SetValue(target, v);
            }
        }

        object DefaultFor(Type t, string fieldName, Component owner, int depth, bool refs)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return t.GetArrayRank() == 1 ? Array.CreateInstance(t.GetElementType(), 0) : null;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (t.IsValueType || t.IsInterface) return null;
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (!refs || owner == null) return null;
                if (t == typeof(GameObject)) return Child(owner, fieldName, typeof(Transform), true).gameObject;
                if (typeof(Component).IsAssignableFrom(t))
                {
                    if (t.IsAbstract) return null;
                    bool game = IsGameComponent(t);
                    if (game && Find(t) is Component existing) return existing;
                    bool active = !game || !typeof(MonoBehaviour).IsAssignableFrom(t) || t.Assembly == typeof(Object).Assembly
                        || definition == null || definition.ActiveTypes.Concat(definition.Roots).Any(a => a.IsAssignableFrom(t));
                    // In a scene, a panel or manager of the game's own is an object under the scene's Canvas, beside the
                    // one that references it (a panel must not close with the script that opens it); in a prefab, a part.
                    return game && !prefab ? Root(fieldName, t, active) : Child(owner, fieldName, t, active);
                }
                if (t.IsAbstract || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
                if (typeof(ScriptableObject).IsAssignableFrom(t)) return ScriptableObject.CreateInstance(t);
                var asset = (Object)Activator.CreateInstance(t, true);
                asset.name = fieldName;
                return asset;
            }
            if (t.IsSerializable && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType && t.GetConstructor(Type.EmptyTypes) != null)
            {
                object o = Activator.CreateInstance(t);
                Fill(o, t, owner, depth + 1, refs);
                return o;
            }
            return null;
        }

        GameObject canvas;

        /// A panel or manager of the game's own gets an object under the scene's Canvas.
        Component Root(string fieldName, Type t, bool active)
        {
            if (canvas == null)
            {
                canvas = new GameObject("Canvas", false);
                canvas.AddComponentInternal(typeof(Canvas));
                built.Add(canvas);
                roots.Add(canvas);
            }
            return Child(canvas.GetComponent<Canvas>(), fieldName, t, active);
        }

        Component Child(Component owner, string fieldName, Type t, bool active)
        {
            var go = new GameObject(fieldName, false);
            go.transform.parentInternal = owner.transform;
            owner.transform.children.Add(go.transform);
            if (!active) go.activeSelfValue = false;
            built.Add(go);
            if (t == typeof(Transform) || t == typeof(RectTransform)) return go.transform;
            return Attach(go, t);
        }
    }
}
