using ObvaRix.Mars.Settings;
using UnityEngine;

namespace ObvaRix.Mars.Sources.Util
{
    /// <summary>
    /// Scales the rendering resolution down from the screen's native one.
    /// </summary>
    public class RichScreen
    {
        private static RichScreen instance;

        private int nativeWidth;
        private int nativeHeight;

        private RichScreen()
        {
            nativeWidth = Screen.width;
            nativeHeight = Screen.height;
        }

        public static RichScreen Instance
        {
            get { return instance ?? (instance = new RichScreen()); }
        }

        /// <summary>
        /// Scaling is on for the fast graphics quality.
        /// </summary>
        public static bool IsScaleResolution
        {
            get { return Quality.Current == Quality.Fast; }
        }

        /// <summary>
        /// A factor of 0 goes back to the native resolution.
        /// </summary>
        public void Scale(float factor)
        {
            if (factor <= 0)
            {
                Screen.SetResolution(nativeWidth, nativeHeight, true);
                return;
            }

            Screen.SetResolution((int) (nativeWidth * factor), (int) (nativeHeight * factor), true);
        }
    }
}
