/*
 * Keeps a time-sorted list of pending notifications and hands them to a platform subclass only
 * when the app is suspended. AddNotification replaces any entry of the same type, moves its time
 * out of night hours and drops entries that sit too close to a later one. Pause and destroy cancel
 * the platform queue and reschedule every future entry. Resume only cancels, so system
 * notifications exist only while the app is away.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GameNotifications
{
    public abstract class Notification
    {
        protected abstract void ScheduleNotification(NotificationElement notificationElement);
        public abstract void CancelAllNotifications();
        public abstract void Init();
        /// <summary>
        /// Sorted by NotificationTime after every AddNotification; AccumulateNotifications depends
        /// on that order.
        /// </summary>
        protected List<NotificationElement> notifications = new List<NotificationElement>();

        /// <summary>
        /// Two neighboring entries closer than this many minutes are merged by dropping the earlier
        /// one.
        /// </summary>
        private float accumulationsMinutes = 120f;
        private int dayTime = 10;
        private int nightTime = 21;

        protected Notification()
        {
        }

        public void Unsubscribe()
        {
            CancelAllNotifications();
            notifications.Clear();
        }

        public void OnApplicationResume()
        {
            UpdateRouting(false);
        }

        public void OnApplicationPause(bool pauseStatus)
        {
            UpdateRouting(pauseStatus);
        }

        public void OnDestroy()
        {
            UpdateRouting(true);
        }

        protected virtual void UpdateRouting(bool isSuspend)
        {
            // Clearing first means the platform queue afterwards holds exactly the future list
            // entries, or nothing on resume.
            CancelAllNotifications();
            if (isSuspend)
            {
                for (int i = 0; i < notifications.Count; i++)
                {
                    if (notifications[i].NotificationTime > DateTime.Now)
                    {
                        ScheduleNotification(notifications[i]);
                    }
                }
            }
        }

        private void AccumulateNotifications()
        {
            // Compares neighbors. With entries at 10:00 and 11:00, only 60 minutes apart, every
            // entry of the 10:00 type is removed and the scan restarts, until no pair is under the
            // limit.
            for (int i = 0; i < notifications.Count - 1; i++)
            {
                if (Math.Abs(notifications[i].NotificationTime.Subtract(notifications[i + 1].NotificationTime).TotalMinutes) < accumulationsMinutes)
                {
                    CancelNotification((int)notifications[i].NotificationType);
                    AccumulateNotifications();
                    break;
                }
            }
        }

        public void AddNotification(DateTime scheduleTime, NotificationTypes notificationType)
        {
            // Removing the old entry first keeps at most one entry per type.
            CancelNotification((int)notificationType);
            scheduleTime = TransferNotificationDate(scheduleTime);
            notifications.Add(new NotificationElement(scheduleTime, notificationType));
            notifications = notifications.OrderBy(e => e.NotificationTime).ToList();
            AccumulateNotifications();
        }

        private void ShowAllNotifications(string startPattern = "")
        {
            for (int i = 0; i < notifications.Count; i++)
            {
                Debug.Log($"{startPattern}{notifications[i].NotificationType.ToString()} notification at {notifications[i].NotificationTime}, notification title = {NotificationsTextCollection.GetNotificationTitle((int)notifications[i].NotificationType)}, notification message = {NotificationsTextCollection.GetNotificationMessage((int)notifications[i].NotificationType)}");
            }
        }

        public void CancelNotification(int id)
        {
            for (int i = 0; i < notifications.Count; i++)
            {
                if ((int)notifications[i].NotificationType == Convert.ToInt32(id))
                {
                    notifications.Remove(notifications[i]);
                    // Steps back so the element shifted into slot i is not skipped.
                    i--;
                }
            }
        }

        private DateTime TransferNotificationDate(DateTime notificationTime)
        {
            // Only hours 22 and 23 move forward: 23:15 becomes 10:15 the next day, while 21:30
            // stays.
            if (notificationTime.Hour > nightTime)
            {
                notificationTime = notificationTime.AddDays(1);
                notificationTime = new DateTime(notificationTime.Year, notificationTime.Month, notificationTime.Day, dayTime, notificationTime.Minute, notificationTime.Second);
            }
            // Early-morning times move to 10 on the same day, so 03:40 becomes 10:40. Minutes and
            // seconds are kept; milliseconds are dropped.
            if (notificationTime.Hour < dayTime)
            {
                notificationTime = new DateTime(notificationTime.Year, notificationTime.Month, notificationTime.Day, dayTime, notificationTime.Minute, notificationTime.Second);
            }
            return notificationTime;
        }
    }
}
