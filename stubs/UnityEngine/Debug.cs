// Stand-in for UnityEngine.Debug: keeps each message; writes it to Output when one is set.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>Stand-in only: every message logged, in order.</summary>
        public static readonly List<KeyValuePair<LogType, string>> Messages = new List<KeyValuePair<LogType, string>>();
        /// <summary>Stand-in only: where messages are written (null: nowhere).</summary>
        public static TextWriter Output;

        /// <summary>
        /// Fixed at true here, as in the Unity Editor; a Unity release build gives false.
        /// </summary>
        public static bool isDebugBuild => true;

        static void Write(LogType type, object message)
        {
            var text = message?.ToString() ?? "Null";
            Messages.Add(new KeyValuePair<LogType, string>(type, text));
            Output?.WriteLine(type == LogType.Log ? text : type + ": " + text);
        }

        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogException(Exception exception)
        {
            EngineHost.Errors.Add(exception);
            Write(LogType.Exception, exception);
        }
        public static void LogException(Exception exception, Object context) => LogException(exception);
        /// <summary>
        /// DrawLine, DrawRay and the Gizmos calls below do nothing in this stub; Unity draws them
        /// in the editor.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f) { }

        internal static void Reset() => Messages.Clear();
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
