// Stand-in for the Unity engine (UnityEngine.Debug): logs to the console with rich-text tags removed.
using System;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    public class Logger : ILogger
    {
        public bool logEnabled { get; set; } = true;
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        private static readonly Logger defaultLogger = new Logger();
        private static readonly Regex RichText = new Regex("</?(color|b|i|size|material|quad)(=[^>]*)?>", RegexOptions.IgnoreCase);

        public static ILogger logger { get { return defaultLogger; } }
        public static ILogger unityLogger { get { return defaultLogger; } }
        /// <summary>
        /// Always true here, while Unity gives false in player builds made without the development
        /// option.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }

        /// <summary>Every printed line, for the host and the tests: (type, text).</summary>
        public static event Action<LogType, string> Printed;

        private static void Write(LogType type, object message)
        {
            if (!defaultLogger.logEnabled) return;
            var text = RichText.Replace(message == null ? "Null" : message.ToString(), "");
            var prefix = type == LogType.Log ? "" : type == LogType.Warning ? "Warning: " : type == LogType.Exception ? "Exception: " : "Error: ";
            Console.WriteLine(prefix + text);
            Printed?.Invoke(type, text);
        }

        public static void Log(object message) { Write(LogType.Log, message); }
        /// <summary>
        /// The context object is ignored, where Unity links the console entry to it.
        /// </summary>
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
        public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception); }
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
        /// <summary>
        /// Drawing and Break do nothing here; Unity draws lines in the Scene view and pauses the
        /// editor.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void Break() { }
    }
}
