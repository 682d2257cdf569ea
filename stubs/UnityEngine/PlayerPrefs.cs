// Stand-in for UnityEngine.PlayerPrefs (Unity engine): key/value preferences persisted to a JSON file, written on
// each change. The file is $UNITY_PLAYERPREFS_FILE when set (tests and the program point it at a file of their
// own), else PlayerPrefs.json under the local application data folder, in "UnityPlayer".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Stores each value as a text with a type prefix in one dictionary, read lazily and guarded by
    /// a single lock, so a getter of another type than the setter finds nothing and returns its
    /// default.
    /// </summary>
    public static class PlayerPrefs
    {
        private static readonly object gate = new object();
        private static Dictionary<string, string> values;

        internal static string FilePath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS_FILE");
                return string.IsNullOrEmpty(path)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                        "UnityPlayer", "PlayerPrefs.json")
                    : Path.GetFullPath(path);
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            var text = Get(key, "i:");
            return text == null ? defaultValue : int.Parse(text, CultureInfo.InvariantCulture);
        }

        public static void SetInt(string key, int value)
        {
            Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture));
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            var text = Get(key, "f:");
            return text == null ? defaultValue : float.Parse(text, CultureInfo.InvariantCulture);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, "s:") ?? defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, "s:" + value);
        }

        public static bool HasKey(string key)
        {
            lock (gate)
            {
                return Values.ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (gate)
            {
                if (Values.Remove(key))
                {
                    Write();
                }
            }
        }

        public static void DeleteAll()
        {
            lock (gate)
            {
                Values.Clear();
                Write();
            }
        }

        public static void Save()
        {
            lock (gate)
            {
                Write();
            }
        }

        /// <summary>Forgets the loaded values, so that the next access reads the file again (PlayerLoop.Reset).</summary>
        internal static void Unload()
        {
            lock (gate)
            {
                values = null;
            }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    var path = FilePath;
                    values = File.Exists(path)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                        : new Dictionary<string, string>();
                }

                return values;
            }
        }

        private static string Get(string key, string kind)
        {
            lock (gate)
            {
                string stored;
                return Values.TryGetValue(key, out stored) && stored.StartsWith(kind, StringComparison.Ordinal)
                    ? stored.Substring(kind.Length)
                    : null;
            }
        }

        private static void Set(string key, string stored)
        {
            lock (gate)
            {
                Values[key] = stored;
                // The file is written on every change, whereas Unity keeps changes in memory until
                // Save is called or the application quits.
                Write();
            }
        }

        private static void Write()
        {
            var path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(Values));
        }
    }
}
