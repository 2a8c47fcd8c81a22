// Stand-in for UnityEngine (Debug: the log goes to standard output).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// Every line logged; a test may read it. Cleared by EngineLoop.Reset.
        public static readonly System.Collections.Generic.List<string> Lines = new System.Collections.Generic.List<string>();

        static void Write(string prefix, object message)
        {
            string line = prefix + (message ?? "Null");
            lock (Lines) Lines.Add(line);
            Console.WriteLine(line);
        }
        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }
}
