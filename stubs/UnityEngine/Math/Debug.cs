// Stand-in for Unity's UnityEngine.Debug, ILogger/Logger and LogType (not the real engine): log lines go to the
// console (warnings and errors to stderr) and are raised on Debug.Logged, which the host's Application forwards
// as Application.logMessageReceived.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        /// <summary>
        /// Unity also defines Assert = 1 here; this stub has no such member, so a cast of 1 gives
        /// an unnamed LogType.
        /// </summary>
        Warning = 2,
        Log = 3,
        Exception = 4,
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
        void Log(LogType logType, object message);
        void LogFormat(LogType logType, string format, params object[] args);
        void LogException(Exception exception);
    }

    public class Logger : ILogger
    {
        public bool logEnabled { get; set; } = true;

        public void Log(LogType logType, object message)
        {
            if (logEnabled) Debug.Write(logType, ToText(message));
        }
        public void LogFormat(LogType logType, string format, params object[] args)
        {
            if (logEnabled) Debug.Write(logType, string.Format(format, args));
        }
        public void LogException(Exception exception)
        {
            if (logEnabled) Debug.Write(LogType.Exception, exception == null ? "Null" : exception.GetType().FullName + ": " + exception.Message, exception.ToString());
        }

        internal static string ToText(object message) => message == null ? "Null" : message.ToString();
    }

    public static class Debug
    {
        static readonly object s_Lock = new object();

        public static ILogger unityLogger { get; } = new Logger();

        // Set by the host; a development build by default.
        internal static bool s_IsDebugBuild = true;
        public static bool isDebugBuild => s_IsDebugBuild;

        // (condition/message, stack trace, type) for every line that passed the logger; the host's Application forwards it.
        internal static event Action<string, string, LogType> Logged;

        internal static void Write(LogType type, string text, string stackTrace = null)
        {
            stackTrace ??= "";
            lock (s_Lock)
            {
                var w = type == LogType.Log ? Console.Out : Console.Error;
                w.WriteLine(type == LogType.Log ? text : "[" + type + "] " + text);
                if (type == LogType.Exception) w.WriteLine(stackTrace);
            }
            Logged?.Invoke(text, stackTrace, type);
        }

        public static void Log(object message) => unityLogger.Log(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => unityLogger.LogFormat(LogType.Log, format, args);

        public static void LogWarning(object message) => unityLogger.Log(LogType.Warning, message);

        public static void LogError(object message) => unityLogger.Log(LogType.Error, message);

        public static void LogException(Exception exception) => unityLogger.LogException(exception);
    }
}
