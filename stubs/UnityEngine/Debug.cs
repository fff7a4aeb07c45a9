// Stand-in for UnityEngine.Debug (Unity engine): writes to the console and raises Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Debug
    {
        /// <summary>Set false to keep the console quiet (the log event is still raised).</summary>
        public static bool WriteToConsole { get; set; } = true;

        public static void Log(object message) => Write(LogType.Log, message, null);

        public static void Log(object message, Object context) => Write(LogType.Log, message, context);

        public static void LogWarning(object message) => Write(LogType.Warning, message, null);

        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message, context);

        public static void LogError(object message) => Write(LogType.Error, message, null);

        public static void LogError(object message, Object context) => Write(LogType.Error, message, context);

        public static void LogException(Exception exception) => LogException(exception, null);

        public static void LogException(Exception exception, Object context)
        {
            if (exception == null) return;
            string condition = $"{exception.GetType().Name}: {exception.Message}";
            Emit(LogType.Exception, condition, exception.StackTrace ?? "", context);
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        private static void Write(LogType type, object message, Object context)
        {
            string text = message == null ? "Null" : message.ToString();
            string stackTrace = type == LogType.Log ? "" : Environment.StackTrace;
            Emit(type, text, stackTrace, context);
        }

        private static void Emit(LogType type, string condition, string stackTrace, Object context)
        {
            if (WriteToConsole)
            {
                string prefix = type == LogType.Log ? "" : $"[{type}] ";
                string line = prefix + condition;
                if (type == LogType.Exception && !string.IsNullOrEmpty(stackTrace)) line += Environment.NewLine + stackTrace;
                Console.Out.WriteLine(line);
            }
            Application.RaiseLogMessage(condition, stackTrace, type);
        }
    }
}
