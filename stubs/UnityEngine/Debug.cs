// Stand-in for the Unity engine (UnityEngine): Debug, writing to EngineHost.Log.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Write("", message); }
        /// <summary>
        /// The context argument is ignored here; the engine uses it to point the editor at that
        /// object.
        /// </summary>
        public static void Log(object message, Object context) { Write("", message); }
        public static void LogWarning(object message) { Write("[Warning] ", message); }
        public static void LogWarning(object message, Object context) { Write("[Warning] ", message); }
        public static void LogError(object message) { Write("[Error] ", message); }
        public static void LogError(object message, Object context) { Write("[Error] ", message); }
        public static void LogException(Exception exception) { Write("[Exception] ", exception); }

        static void Write(string prefix, object message)
        {
            EngineHost.Log?.Invoke(prefix + (message ?? "Null"));
        }
    }
}
