// Stand-in for UnityEngine.Debug: log lines go to standard error (standard output is the
// player's screen) while unityLogger.logEnabled is true.
using System;

namespace UnityEngine
{
    public class Logger
    {
        public bool logEnabled = true;
    }

    public static class Debug
    {
        public static readonly Logger unityLogger = new Logger();

        public static void Log(object message)
        {
            Write(LogType.Log, message);
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message);
        }

        static void Write(LogType type, object message)
        {
            if (unityLogger.logEnabled)
            {
                string text = message == null ? "Null" : message.ToString();
                Console.Error.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
                Application.Logged(text, "", type);
            }
        }

        // Exceptions caught by the engine loop are always reported.
        internal static void LogException(Exception e)
        {
            if (e is System.Reflection.TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            Console.Error.WriteLine("Exception: " + e);
        }
    }
}
