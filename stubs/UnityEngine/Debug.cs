// Stand-in for UnityEngine.Debug (Unity engine): logging printed to the console (warnings and errors to stderr).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>The player is a release build.</summary>
        public static bool isDebugBuild
        {
            get { return false; }
        }

        public static void Log(object message)
        {
            Console.Out.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine(exception);
        }
    }
}
