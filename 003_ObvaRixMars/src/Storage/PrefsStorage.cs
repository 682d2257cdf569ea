/*
 * Keeps the player's settings, counters and a few saved objects in Unity PlayerPrefs behind one
 * lazily created instance. Numbers and flags go straight to PlayerPrefs, with flags stored as 0 or
 * 1. Objects are written as JSON strings and read back fresh on every get, except NotifyState,
 * which is cached. Every setter saves at once, so each change is written to disk immediately.
 */
using System;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Analytics;
using ObvaRix.Mars.Models;
using ObvaRix.Mars.Models.Friends;
using ObvaRix.Mars.Scenes.SharedElements;
using UnityEngine;

namespace ObvaRix.Mars.Storage
{
    /// <summary>
    /// The player's settings and counters, kept in PlayerPrefs; objects are kept as JSON.
    /// </summary>
    public class PrefsStorage
    {
        /// <summary>
        /// These strings are the stored key names; changing one leaves previously saved values
        /// unreachable.
        /// </summary>
        private const string AccountKey = "account";
        private const string SessionNumberKey = "session_number";
        private const string SendedSingleEventsKey = "sended_single_events";
        private const string NotifyStateKey = "notify_state";
        private const string FriendStatusKey = "friend_status";
        private const string CountGameSaveKey = "count_game_save";
        private const string CountGoodGameKey = "count_good_game";
        private const string LastAwerageFpsKey = "last_awerage_fps";
        private const string SelectTutorialCompleteKey = "select_tutorial_complete";
        private const string SoundEnabledKey = "sound_enabled";
        private const string EffectsEnabledKey = "effects_enabled";
        private const string FixedJoystickKey = "fixed_joystick";
        private const string SensitivityJoystickKey = "sensitivity_joystick";
        private const string DebugDailyKey = "debug_daily";
        private const string LastHintIndexKey = "last_hint_index";
        private const string TakeMoreDrawingsCountKey = "take_more_drawings_count";
        private const string TakeMoreDrawingsDateKey = "take_more_drawings_date";
        private const string DidShowTutorKey = "did_show_tutor";
        private const string DidShowStarterPackKey = "did_show_starter_pack";
        private const string AdCountStartedWatchingKey = "ad_count_started_watching";
        private const string AdCountViewedKey = "ad_count_viewed";

        /// <summary>
        /// Created on the first read of Instance; the private constructor leaves no other way to
        /// get one.
        /// </summary>
        private static PrefsStorage instance;

        /// <summary>
        /// Cache for NotifyState, filled on the first read and replaced by every set.
        /// </summary>
        private NotificationsBehaviour.NotificationsState notifyState;

        private PrefsStorage()
        {
        }

        public static PrefsStorage Instance
        {
            get { return instance ?? (instance = new PrefsStorage()); }
        }

        /// <summary>
        /// Null when nobody is signed in; setting null forgets the account.
        /// </summary>
        public Account Account
        {
            // Each read deserializes a new object, so changing a returned Account stores nothing
            // until it is assigned back.
            get { return GetObject<Account>(AccountKey); }
            set { SetObject(AccountKey, value); }
        }

        /// <summary>
        /// The first session is 1.
        /// </summary>
        public int SessionNumber
        {
            get { return PlayerPrefs.GetInt(SessionNumberKey, 1); }
        }

        public void NextSession()
        {
            // Reads the current value and then writes it plus one, so with nothing stored the
            // first call turns the default 1 into 2.
            SetInt(SessionNumberKey, SessionNumber + 1);
        }

        public SingleEvents SendedSingleEvents
        {
            // A missing value yields a new empty SingleEvents, which is not stored until it is
            // assigned.
            get { return GetObject<SingleEvents>(SendedSingleEventsKey) ?? new SingleEvents(); }
            set { SetObject(SendedSingleEventsKey, value); }
        }

        /// <summary>
        /// The same instance on every read, so changes made through it are kept by the next set.
        /// </summary>
        public NotificationsBehaviour.NotificationsState NotifyState
        {
            get
            {
                return notifyState ?? (notifyState = GetObject<NotificationsBehaviour.NotificationsState>(NotifyStateKey)
                                                     ?? new NotificationsBehaviour.NotificationsState());
            }
            set
            {
                // Setting null clears both the cache and the stored key, so the next read makes
                // and caches a new default object.
                notifyState = value;
                SetObject(NotifyStateKey, value);
            }
        }

        public FriendStatus FriendStatus
        {
            // Null when nothing has been stored.
            get { return GetObject<FriendStatus>(FriendStatusKey); }
            set { SetObject(FriendStatusKey, value); }
        }

        public int CountGameSave
        {
            get { return PlayerPrefs.GetInt(CountGameSaveKey, 0); }
            set { SetInt(CountGameSaveKey, value); }
        }

        public int CountGoodGame
        {
            get { return PlayerPrefs.GetInt(CountGoodGameKey, 0); }
            set { SetInt(CountGoodGameKey, value); }
        }

        public float LastAwerageFps
        {
            get { return PlayerPrefs.GetFloat(LastAwerageFpsKey, 0f); }
            set { SetFloat(LastAwerageFpsKey, value); }
        }

        public bool SelectTutorialComplete
        {
            get { return GetBool(SelectTutorialCompleteKey, false); }
            set { SetBool(SelectTutorialCompleteKey, value); }
        }

        public bool SoundEnabled
        {
            // Sound and effects default to on when never set; the other flags default to off.
            get { return GetBool(SoundEnabledKey, true); }
            set { SetBool(SoundEnabledKey, value); }
        }

        public bool EffectsEnabled
        {
            get { return GetBool(EffectsEnabledKey, true); }
            set { SetBool(EffectsEnabledKey, value); }
        }

        public bool FixedJoystick
        {
            get { return GetBool(FixedJoystickKey, false); }
            set { SetBool(FixedJoystickKey, value); }
        }

        public float SensitivityJoystick
        {
            // Defaults to 1 when never set.
            get { return PlayerPrefs.GetFloat(SensitivityJoystickKey, 1f); }
            set { SetFloat(SensitivityJoystickKey, value); }
        }

        public bool DebugDaily
        {
            get { return GetBool(DebugDailyKey, false); }
            set { SetBool(DebugDailyKey, value); }
        }

        public int LastHintIndex
        {
            get { return PlayerPrefs.GetInt(LastHintIndexKey, 0); }
            set { SetInt(LastHintIndexKey, value); }
        }

        /// <summary>
        /// Counts for the current day only: the first read on a new day gives 0.
        /// </summary>
        public int CountShowTakeMoreDrawingsToday
        {
            get
            {
                // A missing date reads as null and never matches, so with no stored date the count
                // is 0. Any other day also gives 0, while the earlier count stays stored.
                return PlayerPrefs.GetString(TakeMoreDrawingsDateKey, null) == Today()
                    ? PlayerPrefs.GetInt(TakeMoreDrawingsCountKey, 0)
                    : 0;
            }
            set
            {
                // Stamps today's date with the count; the date has no Save of its own, and the
                // Save inside SetInt writes both. Example: setting 3 reads back 3 until local
                // midnight, then 0 until it is set again.
                PlayerPrefs.SetString(TakeMoreDrawingsDateKey, Today());
                SetInt(TakeMoreDrawingsCountKey, value);
            }
        }

        public bool DidShowTutor
        {
            get { return GetBool(DidShowTutorKey, false); }
            set { SetBool(DidShowTutorKey, value); }
        }

        public bool DidShowStarterPack
        {
            get { return GetBool(DidShowStarterPackKey, false); }
            set { SetBool(DidShowStarterPackKey, value); }
        }

        public int AdCountStartedWatching
        {
            get { return PlayerPrefs.GetInt(AdCountStartedWatchingKey, 0); }
            set { SetInt(AdCountStartedWatchingKey, value); }
        }

        public int AdCountViewed
        {
            get { return PlayerPrefs.GetInt(AdCountViewedKey, 0); }
            set { SetInt(AdCountViewedKey, value); }
        }

        private static string Today()
        {
            // Gives the local date in year-month-day form, which CountShowTakeMoreDrawingsToday
            // compares as plain text.
            return DateTime.Now.ToString("yyyy-MM-dd");
        }

        private static T GetObject<T>(string key) where T : class, IJsonSerializable
        {
            var json = PlayerPrefs.GetString(key, null);
            // Missing or empty values give null without calling the JSON parser.
            return string.IsNullOrEmpty(json) ? null : Json.FromJson<T>(json);
        }

        private static void SetObject<T>(string key, T value) where T : class, IJsonSerializable
        {
            if (value == null)
            {
                // A null value removes the key, so the getter then treats it as absent.
                PlayerPrefs.DeleteKey(key);
            }
            else
            {
                PlayerPrefs.SetString(key, value.AsJsonString());
            }
            // Saves after either branch, so deletions reach disk as well.
            PlayerPrefs.Save();
        }

        private static bool GetBool(string key, bool defaultValue)
        {
            // Stored as an int; any non-zero value reads as true.
            return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
        }

        private static void SetBool(string key, bool value)
        {
            SetInt(key, value ? 1 : 0);
        }

        private static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
            // PlayerPrefs.Save runs on every write, so each setter writes to disk at once instead
            // of waiting for application quit.
            PlayerPrefs.Save();
        }

        private static void SetFloat(string key, float value)
        {
            PlayerPrefs.SetFloat(key, value);
            PlayerPrefs.Save();
        }
    }
}
