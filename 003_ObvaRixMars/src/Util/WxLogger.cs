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
            Write(Debug.Log, message);
        }

        public static void Warn(object message)
        {
            Write(Debug.LogWarning, message);
        }

        /// <summary>
        /// Logs a caught exception as a warning.
        /// </summary>
        public static void W(Exception ex)
        {
            Write(Debug.LogWarning, ex);
        }

        public static void Err(string message)
        {
            Write(Debug.LogError, message);
        }

        public static void Err(this Exception ex)
        {
            Write(Debug.LogError, ex);
        }

        private static void Write(Action<object> log, object message)
        {
            try
            {
                log("[wx] " + (message == null ? "null" : message.ToString()));
            }
            catch (Exception)
            {
                // A failing log sink must not break the caller.
            }
        }
    }
}
