using ObvaRix.Mars.Engine.Models.World.Hive;
using UnityEngine;

namespace ObvaRix.Mars.Storage
{
    /// <summary>
    /// State shared across scenes for this run: the match being played and the developer's match
    /// parameters (0 = not set). Only the seen release notes outlive the run.
    /// </summary>
    public class SimpleStorage
    {
        private const string LastReleaseNotesHashKey = "release_notes_hash";

        private static SimpleStorage instance;

        private SimpleStorage()
        {
        }

        public static SimpleStorage Instance
        {
            get { return instance ?? (instance = new SimpleStorage()); }
        }

        public Db Db { get; set; }

        public byte LocalIdentity { get; set; }

        public int CurrentMedkitCount { get; set; }

        public bool AcceptNotify { get; set; }

        public string LastReleaseNotesHash
        {
            get { return PlayerPrefs.GetString(LastReleaseNotesHashKey, null); }
            set
            {
                PlayerPrefs.SetString(LastReleaseNotesHashKey, value);
                PlayerPrefs.Save();
            }
        }

        public int DeveloperDummiesCount { get; set; }

        public int DeveloperMinPlayers { get; set; }

        public int DeveloperMaxPlayers { get; set; }

        public int DeveloperQueueTime { get; set; }

        public int DeveloperDropTime { get; set; }

        public int DeveloperMatchTime { get; set; }
    }
}
