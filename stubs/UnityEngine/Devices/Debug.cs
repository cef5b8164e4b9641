// Stand-in for the Unity engine (UnityEngine.Debug, UnityEngine.LogType): log lines to the console
// ("[Log] msg", "[Warning] msg", "[Error] msg", with " (context: <name>)" for a context object) and Application.logMessageReceived.
using System;
using System.Globalization;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, Text(message), null, null);
        public static void Log(object message, Object context) => Write(LogType.Log, Text(message), null, context);
        public static void LogFormat(Object context, string format, params object[] args) => Write(LogType.Log, Format(format, args), null, context);
        public static void LogWarning(object message) => Write(LogType.Warning, Text(message), null, null);
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, Format(format, args), null, null);
        public static void LogWarningFormat(Object context, string format, params object[] args) => Write(LogType.Warning, Format(format, args), null, context);
        public static void LogError(object message) => Write(LogType.Error, Text(message), null, null);
        public static void LogError(object message, Object context) => Write(LogType.Error, Text(message), null, context);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, Format(format, args), null, null);
        public static void LogErrorFormat(Object context, string format, params object[] args) => Write(LogType.Error, Format(format, args), null, context);
        public static void LogException(Exception exception) => LogException(exception, null);
        public static void LogException(Exception exception, Object context) =>
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace, context);

        private static string Text(object message) => message == null ? "Null" : message.ToString();
        private static string Format(string format, object[] args) => string.Format(CultureInfo.InvariantCulture, format, args);

        internal static void Write(LogType type, string message, string stackTrace, Object context)
        {
            string prefix = type == LogType.Log ? "[Log] " : type == LogType.Warning ? "[Warning] " : "[Error] ";
            string line = prefix + message;
            if (!ReferenceEquals(context, null)) line += " (context: " + context.name + ")";
            Console.Out.WriteLine(line);
            // Only exceptions pass a stack trace to logMessageReceived here, and every other type
            // passes an empty string, whereas Unity by default also gives a stack trace for plain
            // logs, warnings and errors.
            Application.RaiseLogMessage(message, stackTrace ?? "", type);
        }
    }
}
