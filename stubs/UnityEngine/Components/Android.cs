// Stand-in for UnityEngine (the Android Java bridge: every call is logged and answers default or null, as if nothing were there).
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            if (!(this is AndroidJavaClass)) Debug.Log("AndroidJavaObject new " + className + Args(args));
        }

        protected static string Args(object[] args)
        {
            if (args == null || args.Length == 0) return "()";
            return "(" + string.Join(", ", Array.ConvertAll(args, a => a == null ? "null" : a.ToString())) + ")";
        }
        void Log(string what, string name, object[] args) { Debug.Log("Android " + className + "." + name + Args(args) + " [" + what + "]"); }

        public void CallStatic(string methodName, params object[] args) { Log("CallStatic", methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { Log("CallStatic", methodName, args); return default(T); }
        public T Get<T>(string fieldName) { Log("Get", fieldName, null); return default(T); }
        public T GetStatic<T>(string fieldName) { Log("GetStatic", fieldName, null); return default(T); }
        /// <summary>
        /// Frees nothing here; in Unity, Dispose releases the Java object reference.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { Debug.Log("AndroidJavaClass " + className); }
    }
}
