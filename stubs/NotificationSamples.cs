// Stand-in for the mobile notifications sample (namespace NotificationSamples): local notifications
// are kept in a list and printed to standard output when scheduled; cancelling all empties the list.
using System;
using System.Collections.Generic;

namespace NotificationSamples
{
    public class GameNotification
    {
        public string Title { get; set; }
        public string Body { get; set; }
        /// <summary>Seconds from scheduling to delivery.</summary>
        public double DelaySeconds { get; set; }
    }

    public static class GameNotificationsManager
    {
        private static readonly List<GameNotification> pending = new List<GameNotification>();

        /// <summary>The scheduled notifications not cancelled yet.</summary>
        public static IReadOnlyList<GameNotification> PendingNotifications
        {
            get { return pending.AsReadOnly(); }
        }

        public static void ScheduleNotification(GameNotification notification)
        {
            if (notification == null)
                return;
            pending.Add(notification);
            Console.WriteLine("Notification in " + Math.Round(notification.DelaySeconds) + " s: "
                + notification.Title + ": " + notification.Body);
        }

        public static void CancelAllNotifications()
        {
            pending.Clear();
        }
    }
}
