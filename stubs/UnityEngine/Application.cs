// Stand-in for UnityEngine.Application, SystemInfo and Input (Unity engine), with the enums they use. The language
// comes from the current UI culture; the device id is made once and kept in "DeviceId" beside the PlayerPrefs file.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        English = 10,
        French = 14,
        Indonesian = 20,
        Portuguese = 28,
        Russian = 30,
        Spanish = 34,
        Thai = 36,
        Unknown = 42
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum ThreadPriority
    {
        Low = 0,
        BelowNormal = 1,
        Normal = 2,
        High = 4
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public static class Application
    {
        /// <summary>The player runs on Linux, as a standalone player, not in the editor.</summary>
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        /// <summary>The "StreamingAssets" folder beside the program.</summary>
        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

        public static NetworkReachability internetReachability
        {
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                SystemLanguage language;
                var name = CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0];
                return Enum.TryParse(name, out language) ? language : SystemLanguage.English;
            }
        }

        /// <summary>There is no browser: the address is only logged.</summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL " + url);
        }
    }

    public static class SystemInfo
    {
        private static string deviceId;

        public static int systemMemorySize
        {
            get { return (int) (GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
        }

        public static int processorCount
        {
            get { return Environment.ProcessorCount; }
        }

        /// <summary>Unknown here: 0, as Unity reports it then.</summary>
        public static int processorFrequency
        {
            get { return 0; }
        }

        public static string deviceUniqueIdentifier
        {
            get
            {
                if (deviceId == null)
                {
                    var path = Path.Combine(Path.GetDirectoryName(PlayerPrefs.FilePath), "DeviceId");
                    if (!File.Exists(path))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(path));
                        File.WriteAllText(path, Guid.NewGuid().ToString("N"));
                    }

                    deviceId = File.ReadAllText(path).Trim();
                }

                return deviceId;
            }
        }

        internal static void Unload()
        {
            deviceId = null;
        }
    }

    /// <summary>No input device: axes are 0 and no button is held.</summary>
    public static class Input
    {
        public static float GetAxis(string axisName)
        {
            return 0f;
        }

        public static bool GetMouseButton(int button)
        {
            return false;
        }
    }
}
