// Stand-in for UnityEngine (Unity engine object model: Object, instantiation and destruction).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId = 1;
        readonly int instanceId = nextId++;
        internal bool destroyed;
        string objName;

        public virtual string name { get { return objName ?? ""; } set { objName = value; } }

        public int GetInstanceID() { return instanceId; }
        public override int GetHashCode() { return instanceId; }
        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && !Alive(this)); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        internal static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static implicit operator bool(Object o) { return Alive(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool an = !Alive(a), bn = !Alive(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (!Alive(obj)) return;
            if (t > 0f) { EngineLoop.Delay(t, () => Destroy(obj)); return; }
            EngineLoop.pendingDestroy.Add(obj);
        }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        /// <summary>
        /// allowDestroyingAssets is ignored, so any live object is destroyed at once; Unity refuses
        /// to destroy an asset unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { if (Alive(obj)) obj.DestroyNow(); }
        internal virtual void DestroyNow() { destroyed = true; }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.SetScene(SceneManagement.Scene.DontDestroy);
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>();
            foreach (GameObject go in EngineLoop.AllGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) list.Add(go);
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) list.Add(c);
            }
            return list.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, null, null, false); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, null, null, false); }
        /// <summary>
        /// worldPositionStays is ignored: the copy always keeps its local position and rotation
        /// under parent, as Unity does only when it is false.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Clone(original, parent, null, null, false); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, position, rotation, true); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Clone(original, parent, position, rotation, true); }

        static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool world)
        {
            if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // MemberwiseClone is shallow and ResetIdentity does nothing, so the copy keeps the
                // original's instance id and hash code and shares its lists, arrays and other
                // referenced objects; Unity gives every instantiated object a new id and copies
                // its serialized data.
                Object copy = (Object)original.MemberwiseClone();
                copy.ResetIdentity();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = srcGo.CopyTree(map);
            foreach (var pair in map)
                if (pair.Value is Component c && !(c is Transform)) CopyFields((Component)pair.Key, c, map);
            clone.name = srcGo.name + "(Clone)";
            clone.sceneRef = SceneManagement.SceneManager.GetActiveScene();
            if (parent != null) clone.transform.SetParent(parent, false);
            if (position.HasValue) { clone.transform.position = position.Value; clone.transform.rotation = rotation.Value; }
            clone.RegisterTree();
            if (clone.activeInHierarchy) clone.Activate();
            return original is Component ? (Object)map[original] : clone;
        }

        internal void ResetIdentity() { }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        internal static FieldInfo[] InstanceFields(Type t)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(t, out var f)) return f;
                var list = new List<FieldInfo>();
                for (Type x = t; x != null && x != typeof(Component) && x != typeof(Object); x = x.BaseType)
                    list.AddRange(x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
                return fieldCache[t] = list.ToArray();
            }
        }

        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in InstanceFields(src.GetType()))
            {
                if (f.DeclaringType == typeof(Behaviour) || f.DeclaringType == typeof(MonoBehaviour)) continue;
                // Unity's Instantiate copies only the serialized fields of a game script: the others keep the values the copy was
                // made with. The stand-ins' own components keep all theirs, which stand for what the engine serializes.
                if (src.GetType().Assembly != typeof(Object).Assembly && !SceneBuilder.IsSerialized(f)) continue;
                // Unity serializes no field of a plain class that is not [Serializable]: the copy keeps its own new one.
                Type ft = f.FieldType;
                if (ft.IsClass && !ft.IsAbstract && !ft.IsSerializable && ft != typeof(string) && !typeof(Object).IsAssignableFrom(ft)
                    && !typeof(Delegate).IsAssignableFrom(ft) && !typeof(IEnumerable).IsAssignableFrom(ft) && f.GetValue(dst) != null) continue;
                f.SetValue(dst, CopyValue(f.GetValue(src), map));
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : v;
            Type t = v.GetType();
            if (t.IsArray)
            {
                var a = (Array)v;
                var c = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) c.SetValue(CopyValue(a.GetValue(i), map), i);
                return c;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) l.Add(CopyValue(e, map));
                return l;
            }
            if (!t.IsValueType && t != typeof(string) && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
            {
                object c = Activator.CreateInstance(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(c, CopyValue(f.GetValue(v), map));
                return c;
            }
            return v;
        }
    }
}
