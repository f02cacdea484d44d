// Stand-in for UnityEngine's Debug (not the real engine): log lines go to the console and to EngineHost.Logs.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public sealed class Debug
    {
        public static void Log(object message)
        {
            Write(LogType.Log, message);
        }

        /// <summary>
        /// The context argument is ignored here, unlike Unity, which links the message to that
        /// object in the editor console.
        /// </summary>
        public static void Log(object message, Object context)
        {
            Write(LogType.Log, message);
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, message);
        }

        public static void LogWarning(object message, Object context)
        {
            Write(LogType.Warning, message);
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message);
        }

        public static void LogError(object message, Object context)
        {
            Write(LogType.Error, message);
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception);
        }

        private static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            EngineHost.AddLog(type, text);
            Console.WriteLine(type == LogType.Log ? text : "[" + type + "] " + text);
        }
    }
}
