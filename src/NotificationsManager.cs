/*
 * On app launch it initialises notifications, cancels pending ones, then schedules the same
 * reminder three times. The delays of 1440, 2880 and 4320 are equal steps of 1440 apart, each with
 * a bell icon and blue colour.
 */
using UnityEngine;
using LorvaTor;

public class NotificationsManager : NotificationsManagerBase
{
    public override void OnInit_AppLaunch()
    {
        base.OnInit_AppLaunch();
        Init();
        CancelAll();
        Schedule(1440, "Rampy Ride", "Car is ready, time to collect.", Color.blue, "", Assets.SimpleAndroidNotifications.NotificationIcon.Bell);
        Schedule(2880, "Rampy Ride", "Car is ready, time to collect.", Color.blue, "", Assets.SimpleAndroidNotifications.NotificationIcon.Bell);
        Schedule(4320, "Rampy Ride", "Car is ready, time to collect.", Color.blue, "", Assets.SimpleAndroidNotifications.NotificationIcon.Bell);
    }
}
