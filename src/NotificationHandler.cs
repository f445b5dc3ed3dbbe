/*
 * Schedules local notifications through GameNotificationsManager, each with a localized title and
 * body and a delay in seconds. Every public method ends in Schedule, which drops the notification
 * while the settings have notifications turned off.
 */
using System;

namespace NotificationSamples
{
    public static class NotificationHandler
    {
        private const int OneDaySeconds = 24 * 60 * 60;

        public static void CancelAllNotifications()
        {
            GameNotificationsManager.CancelAllNotifications();
        }

        public static void SendDoubleTimeOverNotif()
        {
            float secondsLeft = GameManager.Instance.doubleProfitTime;
            // When the double-profit time is zero or below, nothing is scheduled.
            if (secondsLeft <= 0f)
                return;

            Schedule(LocalizationText.GetText("NotifTitle"), LocalizationText.GetText("NotifDoubleTimeOver"), secondsLeft);
        }

        public static void SendDailyGiftNotif()
        {
            // Seconds from now to the next local midnight; at 18:00 this is 6 hours, so 21600.
            double secondsToTomorrow = (DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds;
            Schedule(LocalizationText.GetText("NotifTitle"), LocalizationText.GetText("NotifDailyGift"), secondsToTomorrow);
        }

        public static void SendOneDayIdleNotif()
        {
            Schedule(LocalizationText.GetText("NotifTitle"), LocalizationText.GetText("NotifOneDayIdle"), OneDaySeconds);
        }

        public static void SendTwoDaysIdleNotif()
        {
            Schedule(LocalizationText.GetText("NotifTitle"), LocalizationText.GetText("NotifTwoDaysIdle"), 2 * OneDaySeconds);
        }

        public static void SendWeekIdleNotif()
        {
            Schedule(LocalizationText.GetText("NotifTitle"), LocalizationText.GetText("NotifWeekIdle"), 7 * OneDaySeconds);
        }

        /// <summary>
        /// Lets callers pass their own text; the int delay is widened to the double that Schedule
        /// takes.
        /// </summary>
        public static void ScheduleNotification(string title, string message, int seconds)
        {
            Schedule(title, message, seconds);
        }

        private static void Schedule(string title, string message, double seconds)
        {
            // The setting is only checked here, at scheduling time; turning it off in SettingsMenu
            // also cancels what was already scheduled.
            if (!SettingsMenu.notificationsAllowed)
                return;

            GameNotification notification = new GameNotification();
            notification.Title = title;
            notification.Body = message;
            notification.DelaySeconds = seconds;
            GameNotificationsManager.ScheduleNotification(notification);
        }
    }
}
