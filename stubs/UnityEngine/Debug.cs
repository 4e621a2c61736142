// Stand-in for the Unity engine: Debug, writing to the console with the level in front.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static readonly object s_Lock = new object();

        static void Write(string level, object message, Object context)
        {
            string text = message == null ? "Null" : message.ToString();
            // Unity does not add the context's name to the logged text, but this stub appends it.
            if (!ReferenceEquals(context, null)) text += " (" + context.name + ")";
            lock (s_Lock)
            {
                Console.WriteLine("[" + level + "] " + text);
            }
        }

        public static void Log(object message) { Write("Log", message, null); }
        public static void Log(object message, Object context) { Write("Log", message, context); }
        public static void LogWarning(object message) { Write("Warning", message, null); }
        public static void LogWarning(object message, Object context) { Write("Warning", message, context); }
        public static void LogError(object message) { Write("Error", message, null); }
        public static void LogError(object message, Object context) { Write("Error", message, context); }
        public static void LogException(Exception exception) { Write("Exception", exception, null); }
        public static void LogException(Exception exception, Object context) { Write("Exception", exception, context); }

        /// <summary>
        /// Unity strips Debug.Assert calls unless UNITY_ASSERTIONS is defined, while this stub
        /// always evaluates them.
        /// </summary>
        public static void Assert(bool condition)
        {
            if (!condition) Write("Assert", "Assertion failed", null);
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition) Write("Assert", message, null);
        }
    }
}
