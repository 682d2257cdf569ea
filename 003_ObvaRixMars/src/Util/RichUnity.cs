/*
 * Gathers Unity helpers: color parsing with a white fallback, platform and low-memory checks,
 * reading a dropdown's selected text, and switching arrays of objects on or off through
 * GameObjects.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ObvaRix.Mars.Util
{
    public static class RichUnity
    {
        /// <summary>
        /// Devices with less memory than this (MB) count as legacy.
        /// </summary>
        private const int LegacyMemorySize = 2048;

        /// <summary>
        /// Parses "#RRGGBB" or "#RRGGBBAA"; text that does not parse gives white.
        /// </summary>
        public static Color TryParseColor(this string htmlColor)
        {
            Color color;
            return ColorUtility.TryParseHtmlString(htmlColor, out color) ? color : Color.white;
        }

        public static bool IsApple()
        {
            // OSXPlayer is the macOS standalone build; the editor on a Mac reports a different
            // platform value, so this gives false there.
            return Application.platform == RuntimePlatform.IPhonePlayer
                   || Application.platform == RuntimePlatform.OSXPlayer;
        }

        public static bool IsAndroid()
        {
            return Application.platform == RuntimePlatform.Android;
        }

        public static bool IsAnyEditor()
        {
            return Application.isEditor;
        }

        public static bool IsLegacyDevice()
        {
            // systemMemorySize is in megabytes, so 1536 gives true and exactly 2048 gives false.
            return SystemInfo.systemMemorySize < LegacyMemorySize;
        }

        public static string GetSelected(this Dropdown dropdown)
        {
            // value is the selected index into options; an empty options list makes the indexer
            // throw.
            return dropdown.options[dropdown.value].text;
        }

        public static void Active(this GameObject[] objects)
        {
            GameObjects.Active(objects);
        }

        public static void NotActive(this GameObject[] objects)
        {
            GameObjects.NotActive(objects);
        }

        public static void Active(this MonoBehaviour[] objects)
        {
            GameObjects.Active(objects);
        }

        public static void NotActive(this MonoBehaviour[] objects)
        {
            GameObjects.NotActive(objects);
        }
    }
}
