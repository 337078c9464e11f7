// Stand-in for the Android notifications plugin (Assets.SimpleAndroidNotifications): keeps and prints what is booked.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon
    {
        Bell
    }

    public class Notification
    {
        public TimeSpan Delay;
        public string Title;
        public string Message;
    }

    public static class NotificationManager
    {
        /// <summary>
        /// The notifications booked since the last CancelAll.
        /// </summary>
        public static readonly List<Notification> Scheduled = new List<Notification>();

        public static void Send(TimeSpan i_Delay, string i_Title, string i_Message, Color i_SmallIconColor, NotificationIcon i_SmallIcon, string i_LargeIcon)
        {
            // Keeps only delay, title and message in this stub; the plugin posts an Android
            // notification that also uses the icons and colour.
            Scheduled.Add(new Notification { Delay = i_Delay, Title = i_Title, Message = i_Message });
            Console.WriteLine("notification scheduled " + i_Delay.TotalMinutes.ToString(CultureInfo.InvariantCulture) + "m " + i_Title);
        }

        public static void CancelAll()
        {
            Scheduled.Clear();
            Console.WriteLine("notifications cancelled");
        }
    }
}
