/*
 * Unity component that owns the game's notification scheduler and turns game events into scheduled
 * entries. Start registers the singleton, creates the Android scheduler, clears its queue,
 * schedules a return reminder two days ahead and then listens for workshop updates. Pause, resume
 * and destroy are forwarded so the scheduler can queue or clear system notifications. Each
 * Schedule method adds one typed entry measured from local time.
 */
using GameNotifications;
using System;
using Core.PlayFab.Structures;
using SolleTia.BackEnd;
using UI.UGUI;
using UI.UGUI.Workshop;
using UnityEngine;

public enum NotificationState
{
    Default, None, Enter, Exit
}

public class NotificationsHandler : MonoBehaviour
{
    private Notification deviceNotification;

    #region Instance

    public static NotificationsHandler Instance { get; private set; }

    #endregion

    #region UnityMethods

    private void Start()
    {
        // The first instance to start becomes Instance; later ones keep running but are not
        // registered.
        if (Instance == null)
        {
            Instance = this;
        }

        // Created on every platform; no platform check is made here.
        deviceNotification = new AndroidNotificator();

        if (deviceNotification != null)
        {
            deviceNotification.CancelAllNotifications();
        }

        SubscribeToNotifications();

        ScheduleWhileVisitNotification();
        SolleTia.BackEnd.PlayFabWorkshopCtrl.OnWorkshopPlayerDataUpdated += OnWorkshopPlayerDataUpdated;
    }

    #endregion

    public void SubscribeToNotifications()
    {
        if (deviceNotification != null)
        {
            deviceNotification.Init();
        }
    }

    public void UnsubscribeForNotifications()
    {
        if (deviceNotification != null)
        {
            deviceNotification.Unsubscribe();
        }
    }

    /* External call methods */

    public void OnApplicationResume()
    {
        if (deviceNotification != null)
        {
            deviceNotification.OnApplicationResume();
        }
    }

    /// <summary>
    /// Unity calls OnApplicationPause with true on pause, which queues system notifications, and
    /// with false on return, which clears them.
    /// </summary>
    public void OnApplicationPause(bool pauseStatus)
    {
        if (deviceNotification != null)
        {
            deviceNotification.OnApplicationPause(pauseStatus);
        }
    }

    /// <summary>
    /// As a Unity message, OnDestroy queues every future entry before this component goes away.
    /// </summary>
    public void OnDestroy()
    {
        if (deviceNotification != null)
        {
            deviceNotification.OnDestroy();
        }
    }

    private void OnWorkshopPlayerDataUpdated()
    {
        WorkshopPlayerData.InProductionItemInfo[] progress = PlayFabWorkshopCtrl.PlayerData?.Progress;
        double firstItemAreCraftedInSeconds = 0;
        double lastItemAreCraftedInSeconds = 0;
        if(progress != null && progress.Length > 0)
        {
            foreach (var item in progress)
            {
                DateTime end;
                // A null ReadyTime falls back to server time plus the catalog item's crafting
                // duration.
                if (item.ReadyTime != null)
                    end = PlayFabUtilities.ToDateTimeFromJavaMilliseconds((long)item.ReadyTime);
                else
                {
                    var catalogItem = PlayFabCatalogsCtrl.GetCatalogItem(item.CatalogName, item.ItemId);
                    var itemInfo = WorkshopHelper.ParseWorkshopItemInfo(catalogItem);
                    end = PlayFabCtrl.ServerTime.AddSeconds(itemInfo.TimeSeconds);
                }
                bool completed = PlayFabCtrl.ServerTime >= end;
                if(!completed)
                {
                    var endTimeDelta = end - PlayFabCtrl.ServerTime;

                    // Takes the first unfinished item's remaining time. If that is half a second
                    // or less, the next unfinished item's time replaces it.
                    if (firstItemAreCraftedInSeconds < 0.5)//not have assign yet
                        firstItemAreCraftedInSeconds = endTimeDelta.TotalSeconds;

                    // Sums every remaining time, so items with 60 s and 300 s left give first = 60
                    // and last = 360.
                    lastItemAreCraftedInSeconds += endTimeDelta.TotalSeconds;
                }
            }
        }

        // With no unfinished item, both crafting entries are removed. With a single item, last
        // equals first, so only the first entry is scheduled.
        if(firstItemAreCraftedInSeconds > 0.5)
        {
            ScheduleFirstItemAreCraftedNotification(firstItemAreCraftedInSeconds);

            if (lastItemAreCraftedInSeconds > firstItemAreCraftedInSeconds)
                ScheduleLastItemsAreCraftedNotification(lastItemAreCraftedInSeconds);
        }
        else RemoveCraftedItemsNotifications();
    }

    /* Notifications */

    public void ScheduleDailyRewardNotification(TimeSpan timeToActivate)
    {
        if (deviceNotification != null)
        {
            deviceNotification.AddNotification(DateTime.Now.AddSeconds(timeToActivate.TotalSeconds), NotificationTypes.DailyReward);
        }
    }

    public void ScheduleChestNotification(TimeSpan timeToActivate, int chestsCount)
    {
        if (deviceNotification == null)
            return;
        // A zero or negative delay cancels the entry with id 1 instead of scheduling.
        if (timeToActivate.TotalSeconds > 0)
        {
            deviceNotification.AddNotification(DateTime.Now.AddSeconds(timeToActivate.TotalSeconds), NotificationTypes.ChestOpening);
        }
        else
            deviceNotification.CancelNotification(1);
    }

    public void ScheduleWhileVisitNotification()
    {
        if (deviceNotification != null)
        {
            // Re-adding replaces the previous reminder, so each Start moves it two days ahead
            // again.
            deviceNotification.AddNotification(DateTime.Now.AddDays(2), NotificationTypes.ForgetAboutGame);
        }
    }

    public void ScheduleFirstItemAreCraftedNotification(double secondsToEnd)
    {
        if (deviceNotification != null)
        {
            deviceNotification.AddNotification(DateTime.Now.AddSeconds(secondsToEnd), NotificationTypes.FirstItemAreCrafted);
        }
    }

    public void ScheduleLastItemsAreCraftedNotification(double secondsToEnd)
    {
        if (deviceNotification != null)
        {
            deviceNotification.AddNotification(DateTime.Now.AddSeconds(secondsToEnd), NotificationTypes.LastItemAreCrafted);
        }
    }

    public void RemoveCraftedItemsNotifications()
    {
        if (deviceNotification != null)
        {
            // Removes list entries only; the platform queue is rebuilt at the next suspend.
            deviceNotification.CancelNotification((int)NotificationTypes.FirstItemAreCrafted);
            deviceNotification.CancelNotification((int)NotificationTypes.LastItemAreCrafted);
        }
    }
}
