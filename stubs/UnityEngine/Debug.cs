// Stand-in for UnityEngine.Debug: messages go to standard output and to Engine.Logs.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static void Write(string kind, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Engine.Logs.Add(text);
            Console.WriteLine(kind + text);
        }

        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);

        public static void LogException(Exception exception)
        {
            Write("Error: ", exception.GetType().Name + ": " + exception.Message);
            Console.WriteLine(exception.StackTrace);
        }
    }
}
