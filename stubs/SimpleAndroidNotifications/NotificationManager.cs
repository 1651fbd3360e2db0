// Stand-in for the Simple Android Notifications asset (Assets.SimpleAndroidNotifications): scheduled
// notifications are kept in NotificationManager.Scheduled until CancelAll.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityStub;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon { Heart }

    public enum NotificationExecuteMode { Exact }

    public class NotificationParams
    {
        public int Id;
        public TimeSpan Delay;
        public string Title;
        public string Message;
        public string Ticker;
        public bool Sound;
        public bool Vibrate;
        public int[] Vibration;
        public bool Light;
        public int LightOnMs;
        public int LightOffMs;
        public Color LightColor;
        public NotificationIcon SmallIcon;
        public Color SmallIconColor;
        public string LargeIcon;
        public NotificationExecuteMode ExecuteMode;
        public bool Repeat;
        public TimeSpan RepeatInterval;
    }

    public static class NotificationIdHandler
    {
        static int lastId;

        public static int GetNotificationId()
        {
            return ++lastId;
        }
    }

    public static class NotificationManager
    {
        public static readonly List<NotificationParams> Scheduled = new List<NotificationParams>();

        static NotificationManager()
        {
            Engine.Resetting += Scheduled.Clear;
        }

        public static int SendCustom(NotificationParams notificationParams)
        {
            // Nothing is posted to the device as the real asset would: the parameters are only
            // appended to Scheduled, where tests read them, and the caller's Id comes back
            // unchanged.
            Scheduled.Add(notificationParams);
            return notificationParams.Id;
        }

        public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon, bool silent)
        {
            return SendCustom(new NotificationParams
            {
                Id = NotificationIdHandler.GetNotificationId(),
                Delay = delay,
                Title = title,
                Message = message,
                Ticker = message,
                Sound = !silent,
                Vibrate = !silent,
                SmallIcon = smallIcon,
                SmallIconColor = smallIconColor,
                LargeIcon = "app_icon",
            });
        }

        public static void CancelAll()
        {
            Scheduled.Clear();
        }
    }
}
