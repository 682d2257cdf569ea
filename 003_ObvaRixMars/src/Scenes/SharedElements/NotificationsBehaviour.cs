/*
 * Schedules local notifications while the app is paused and cancels them when it resumes. Box data
 * from MetaManager goes through Prepare, which stores target times in the persisted
 * NotificationsState: one from the unlock time of the box being processed, and one from whether
 * any unlocked boxes exist. UpdateDailyRevardTime keeps the daily-reward time in a static field.
 * On pause, Schedule clears the manager and posts box, reward, daily-reward and retention
 * notifications. All manager calls are skipped until it is initialized, and the object survives
 * scene loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using JetBrains.Annotations;
using Newtonsoft.Json;
using UniRx;
using UnityEngine;
using UTNotifications;
using ObvaRix.Mars.Models;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.SharedElements {
    public class NotificationsBehaviour : MonoBehaviour {
        /// <summary>
        /// Base ids: each notification kind has its own block of ids, and adds 1, 2 and so on when
        /// it posts several.
        /// </summary>
        private const int RewardNotifySuffix = 100;
        private const int RetentionNotifySuffix = 200;
        private const int BoxNotifySuffix = 300;
        private const int DailyNotifySuffix = 400;

        /// <summary>
        /// Seconds taken off the box unlock time, so the box notification arrives just before the
        /// chest opens.
        /// </summary>
        private const int DelayBeforeBoxOpen = 1;
        private static DateTime dailyRevardTime;
        private static readonly TimeSpan FirstNotifyReward = TimeSpan.FromDays(1);
        private static readonly TimeSpan SecondNotifyReward = TimeSpan.FromDays(2);

        private static readonly TimeSpan DelayNotifyRevardTimeLeft = TimeSpan.FromHours(8);

        private static DateTime MorningDaylyRevard {
            get {
                // Moves the reward time to 08:00 on its own day, unless the reward becomes
                // available later than that. Example: a reward at 03:00 gives 08:00 the same day;
                // a reward at 14:00 gives 14:00.
                DateTime result = dailyRevardTime - dailyRevardTime.TimeOfDay + DelayNotifyRevardTimeLeft;
                return result > dailyRevardTime ? result : dailyRevardTime;
            }
        }

        private static readonly TimeSpan RetentionNotifyTime1 = TimeSpan.FromHours(12);
        private static readonly TimeSpan RetentionNotifyTime2 = TimeSpan.FromHours(16);

        // ReSharper disable once UnusedMember.Local
        [UsedImplicitly]
        private void Awake() {
            Messages.Initialize(Locale.CurrentCultureInfo());
            // On Apple platforms the manager is not initialized while the session number is 1 or
            // less, so nothing is scheduled or cancelled in that session; on other platforms it is
            // initialized every time.
            if (!RichUnity.IsApple() || PrefsStorage.Instance.SessionNumber > 1) {
                Manager.Instance.Initialize(false, 0, false);
            }

            // Kept across scene loads so pause and resume handling goes on after scene changes.
            DontDestroyOnLoad(this);
        }

        // ReSharper disable once UnusedMember.Local
        [UsedImplicitly]
        private void Start() {
            MetaData meta = MetaManager.Instance.MetaData;

            // Prepare receives each box list this observable emits, and errors go to the logger.
            meta.OnPropertyChanges(data => data.Boxes, data => data.Boxes)
                .Subscribe(Prepare, WxLogger.Err);
        }

        // ReSharper disable once UnusedMember.Local
        private void OnApplicationPause(bool isPause) {
            // Pausing schedules; resuming cancels everything and resets the badge, so the
            // notifications are meant to fire only while the app is in the background.
            if (isPause) {
                Schedule();
            } else {
                CancelAllNotifications();
            }
        }

        public static void UpdateDailyRevardTime(long timeLeft) {
            // timeLeft is in milliseconds from now; the result is local time, which matches the
            // DateTime.Now comparisons made when scheduling.
            dailyRevardTime = DateTime.Now + TimeSpan.FromMilliseconds(timeLeft);
        }

        private static void Schedule() {
            if (!Manager.Instance.Initialized) {
                return;
            }

            // Everything is cancelled first, so each pause starts from an empty schedule.
            CancelAllNotifications();
            ScheduleNotify();
        }

        private static void Prepare(IEnumerable<BoxDef> boxes) {
            // A null list is treated as empty, which clears BoxNotify and any stored reward time.
            boxes = boxes ?? new BoxDef[0];
            BoxDef[] defs = boxes as BoxDef[] ?? boxes.ToArray();

            NotificationsState state = PrefsStorage.Instance.NotifyState;

            BoxDef boxInProccessing = defs.FirstOrDefault(x => x.Status == BoxStatus.Processing);
            if (boxInProccessing != null && boxInProccessing.UnlockTimeLeft.HasValue) {
                // Example: an UnlockTimeLeft of 60000 ms gives a 59 s delay, so BoxNotify is set
                // 59 s from now.
                TimeSpan delay = TimeSpan.FromMilliseconds(boxInProccessing.UnlockTimeLeft.Value - DelayBeforeBoxOpen * 1000L);
                state.BoxNotify = DateTime.Now + delay;
            } else {
                state.BoxNotify = null;
            }

            // A reward time two days out is assigned only when none is stored and unlocked boxes
            // exist, and it is cleared when none remain, so it is not pushed back while unlocked
            // boxes stay.
            bool hasBoxes = defs.Any(x => x.Status == BoxStatus.Unlock);
            if (hasBoxes) {
                if (!state.RewardNotify.HasValue) {
                    PrefsStorage.Instance.NotifyState.RewardNotify = DateTime.Now + SecondNotifyReward;
                }
            } else if (!hasBoxes) {
                if (state.RewardNotify.HasValue) {
                    PrefsStorage.Instance.NotifyState.RewardNotify = null;
                }
            }

            // Writes the updated state back through the NotifyState setter.
            PrefsStorage.Instance.NotifyState = state;
        }

        private static void CancelAllNotifications() {
            if (!Manager.Instance.Initialized) {
                return;
            }

            // The badge count is reset together with the cancelled notifications.
            Manager m = Manager.Instance;
            m.CancelAllNotifications();
            m.SetBadge(0);
        }

        private static void ScheduleNotify() {
            if (!Manager.Instance.Initialized) {
                return;
            }

            NotificationsState state = PrefsStorage.Instance.NotifyState;
            ScheduleBoxNotify(state);
            ScheduleRewardNotify(state);
            ScheduleDaylyRewardNotify();
            ScheduleRetentionNotify();
        }

        private static void ScheduleDaylyRewardNotify() {
            // Nothing is posted once the reward time has passed; otherwise id 400 fires at the
            // morning time and id 401 a day later. Example: at 10:00 with the reward due at 12:00,
            // t is 7200 s and t2 is 93600 s.
            if (dailyRevardTime > DateTime.Now) {
                int t = RichNumber.ToInt((MorningDaylyRevard - DateTime.Now).TotalSeconds);
                int t2 = t + RichNumber.ToInt(TimeSpan.FromDays(1).TotalSeconds);
                string title = Util._.GetString("The Last Stand");
                string message = Util._.GetString("Hey! Collect your daily reward!");
                Manager.Instance
                    .ScheduleNotification(t, title, message, DailyNotifySuffix, null, null, 1, null);
                Manager.Instance
                    .ScheduleNotification(t2, title, message, DailyNotifySuffix + 1, null, null, 1, null);
            }
        }

        private static void ScheduleBoxNotify(NotificationsState state) {
            // Example: a BoxNotify 60 s away gives 60, then 59 after the decrement; if the result
            // is not positive, nothing is posted.
            if (state.BoxNotify.HasValue && state.BoxNotify > DateTime.Now) {
                int t = RichNumber.ToInt((state.BoxNotify - DateTime.Now)?.TotalSeconds ?? 0);
                t--;
                if (t > 0) {
                    string title = Util._.GetString("The chest is almost open!");
                    string message = Util._.GetString("Hurry up to collect the rewards!");
                    Manager.Instance
                        .ScheduleNotification(t, title, message, BoxNotifySuffix, null, null, 1, null);
                }
            }
        }

        private static void ScheduleRewardNotify(NotificationsState state) {
            // Id 101 fires at RewardNotify itself, and id 102 fires one day earlier when more than
            // a day remains. Example: 36 h left gives notifications at 36 h and 12 h.
            if (state.RewardNotify.HasValue && state.RewardNotify > DateTime.Now) {
                Manager manager = Manager.Instance;

                string title = Util._.GetString("The Last Stand");
                string message = Util._.GetString("Get your reward!");

                TimeSpan timeLeft = (state.RewardNotify - DateTime.Now) ?? new TimeSpan();
                int t = RichNumber.ToInt(timeLeft.TotalSeconds);
                manager.ScheduleNotification(t, title, message, RewardNotifySuffix + 1, null, null, 1, null);
                if (timeLeft > (SecondNotifyReward - FirstNotifyReward)) {
                    TimeSpan fdtm = timeLeft - (SecondNotifyReward - FirstNotifyReward);
                    int t2 = RichNumber.ToInt(fdtm.TotalSeconds);
                    manager.ScheduleNotification(t2, title, message, RewardNotifySuffix + 2, null, null, 1, null);
                }
            }
        }

        private static void ScheduleRetentionNotify() {
            int suffix = RetentionNotifySuffix;

            string title = Util._.GetString("The Last Stand");

            TimeSpan time = DateTime.Now.TimeOfDay;
            // Between 05:00 and 13:00 one message is set for 16:00 today as id 200. Example: at
            // 09:00, t is 25200 s.
            if (time >= TimeSpan.FromHours(5) && time <= TimeSpan.FromHours(13)) {
                DateTime deadTime = DateTime.Today + RetentionNotifyTime2;
                int t = RichNumber.ToInt((deadTime - DateTime.Now).TotalSeconds);
                string message = GenerateRetentionNotify();

                Manager.Instance.ScheduleNotification(t, title, message, suffix, null, null, -1, null);
                suffix++;
            }

            // Three more messages follow at 12:00 on each of the next three days, with ids
            // continuing from the last one used.
            DateTime startDate = DateTime.Today + RetentionNotifyTime1 + TimeSpan.FromDays(1);
            for (int i = 0; i < 3; i++) {
                int t = RichNumber.ToInt((startDate - DateTime.Now).TotalSeconds);
                string message = GenerateRetentionNotify();
                Manager.Instance.ScheduleNotification(t, title, message, suffix, null, null, -1, null);
                startDate += TimeSpan.FromDays(1);

                suffix++;
            }
        }

        private static string GenerateRetentionNotify() {
            string[] ss = {
                Util._.GetString("Psst, hey. Wanna play a game?"),
                Util._.GetString("Astrologers proclaim the week of winners. You have to win!"),
                Util._.GetString("Wan't to taste a victory? Try to win!"),
                Util._.GetString("Get new rewards by crushing your enemies!")
            };

            // Random.Range with int arguments leaves out the upper bound, so any of the four
            // messages can be picked.
            return ss[UnityEngine.Random.Range(0, ss.Length)];
        }

        /// <summary>
        /// Persisted notification times; the JSON property names are the keys in the serialized
        /// state, so renaming them would stop stored values from being read back.
        /// </summary>
        public class NotificationsState : IJsonSerializable {
            [JsonProperty("revard_notification")]
            public DateTime? RewardNotify { get; set; }

            [JsonProperty("box_ready_notification")]
            public DateTime? BoxNotify { get; set; }
        }
    }
}
