// Stand-in for UnityEngine.Debug: writes the game's log lines to standard error and raises
// Application.logMessageReceived; drawing calls do nothing.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Always false here; Unity gives true in the Editor and in development builds.
        /// </summary>
        public static bool isDebugBuild { get { return false; } }
        public static bool developerConsoleVisible { get; set; }

        static void Write(LogType type, string prefix, object message, string stackTrace = "")
        {
            string text = message == null ? "Null" : message.ToString();
            Console.Error.WriteLine(prefix + text);
            Application.RaiseLog(text, stackTrace, type);
        }

        public static void Log(object message) { Write(LogType.Log, "", message); }
        /// <summary>
        /// The context is ignored here and in the context overloads below; Unity uses it to
        /// highlight that object from the Editor console.
        /// </summary>
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Write(LogType.Warning, "Warning: ", message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Write(LogType.Error, "Error: ", message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { LogException(exception, null); }
        public static void LogException(Exception exception, Object context)
        {
            Write(LogType.Exception, "Exception: ", exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
            if (exception.StackTrace != null) Console.Error.WriteLine(exception.StackTrace);
        }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogFormat(Object context, string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogWarningFormat(Object context, string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogErrorFormat(Object context, string format, params object[] args) { LogError(string.Format(format, args)); }

        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed", ""); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, "Assertion failed: ", message); }
        public static void Assert(bool condition, object message, Object context) { Assert(condition, message); }
        public static void AssertFormat(bool condition, string format, params object[] args) { if (!condition) Assert(false, string.Format(format, args)); }

        /// <summary>
        /// These draw calls and Break do nothing here; in the Unity Editor they draw Scene view
        /// lines and pause play.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
        public static void Break() { }
        public static void ClearDeveloperConsole() { }
    }
}
