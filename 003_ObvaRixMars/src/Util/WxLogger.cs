using System;
using UnityEngine;

namespace ObvaRix.Mars.Util
{
    /// <summary>
    /// Level-tagged logging to the Unity console. Logging never throws into the caller.
    /// </summary>
    public static class WxLogger
    {
        public static void Info(object message)
        {
            Write(LogType.Log, message);
        }

        public static void Warn(object message)
        {
            Write(LogType.Warning, message);
        }

        /// <summary>
        /// Logs a caught exception as a warning.
        /// </summary>
        public static void W(Exception ex)
        {
            Write(LogType.Warning, ex);
        }

        public static void Err(string message)
        {
            Write(LogType.Error, message);
        }

        public static void Err(this Exception ex)
        {
            Write(LogType.Error, ex);
        }

        private static void Write(LogType type, object message)
        {
            try
            {
                var text = "[wx] " + (message == null ? "null" : message.ToString());
                switch (type)
                {
                    case LogType.Error:
                        Debug.LogError(text);
                        break;
                    case LogType.Warning:
                        Debug.LogWarning(text);
                        break;
                    default:
                        Debug.Log(text);
                        break;
                }
            }
            catch (Exception)
            {
                // A failing log sink must not break the caller.
            }
        }
    }
}
