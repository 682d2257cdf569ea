using System;
using UnityEngine;

namespace ObvaRix.Mars.Util
{
    public static class WxDebug
    {
        /// <summary>
        /// Runs the action only in debug and development builds.
        /// </summary>
        public static void Apply(Action action)
        {
            if (Debug.isDebugBuild && action != null)
            {
                action();
            }
        }
    }
}
