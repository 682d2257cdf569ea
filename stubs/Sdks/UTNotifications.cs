// Stand-in for UTNotifications (local notifications): schedules nothing and keeps what it was asked, for a
// reader (Scheduled, Badge).
using System.Collections.Generic;

namespace UTNotifications
{
    public class Manager
    {
        private static readonly Manager instance = new Manager();

        public static Manager Instance
        {
            get { return instance; }
        }

        public bool Initialized { get; private set; }

        public int Badge { get; private set; }

        /// <summary>The notifications asked for and not cancelled, by id.</summary>
        public Dictionary<int, ScheduledNotification> Scheduled { get; } = new Dictionary<int, ScheduledNotification>();

        /// <summary>
        /// Ignores all three arguments and always reports success.
        /// </summary>
        public bool Initialize(bool willHandleReceivedNotifications, int startId, bool incrementalId)
        {
            Initialized = true;
            return true;
        }

        public void ScheduleNotification(int triggerInSeconds, string title, string text, int id,
            IDictionary<string, string> userData, string notificationProfile, int badgeNumber, ICollection<object> buttons)
        {
            // Only records the request, replacing any entry with the same id. userData,
            // notificationProfile and buttons are not kept, and no local notification is ever
            // shown, unlike UTNotifications.
            Scheduled[id] = new ScheduledNotification(triggerInSeconds, title, text, badgeNumber);
        }

        public void CancelAllNotifications()
        {
            Scheduled.Clear();
        }

        public void SetBadge(int bandgeNumber)
        {
            Badge = bandgeNumber;
        }
    }

    public class ScheduledNotification
    {
        public ScheduledNotification(int triggerInSeconds, string title, string text, int badgeNumber)
        {
            TriggerInSeconds = triggerInSeconds;
            Title = title;
            Text = text;
            BadgeNumber = badgeNumber;
        }

        public int TriggerInSeconds { get; private set; }

        public string Title { get; private set; }

        public string Text { get; private set; }

        public int BadgeNumber { get; private set; }
    }
}
