// Stand-in for UnityEngine.Debug: writes the engine's log lines to standard error.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool Quiet = Environment.GetEnvironmentVariable("UNITY_LOG_QUIET") == "1";

        static void Write(string level, object message)
        {
            if (!Quiet) Console.Error.WriteLine(level + message);
        }

        public static void Log(object message) => Write("", message);
        /// <summary>
        /// The context is ignored here, while Unity uses it to link the console entry to that
        /// object.
        /// </summary>
        public static void Log(object message, Object context) => Write("", message);
        public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
        public static void LogWarning(object message) => Write("[warning] ", message);
        public static void LogWarning(object message, Object context) => Write("[warning] ", message);
        public static void LogError(object message) => Write("[error] ", message);
        public static void LogError(object message, Object context) => Write("[error] ", message);
        public static void LogException(Exception exception) => Write("[exception] ", exception);
        public static void LogException(Exception exception, Object context) => Write("[exception] ", exception);
    }
}
