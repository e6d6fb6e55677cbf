/*
 * Pairs a scheduled time with a notification type. Both are mutable, and the type's integer value
 * serves as the id and text index in the scheduler.
 */
using System;

namespace GameNotifications
{
    /* --Notifications-- */
    public class NotificationElement
    {
        public NotificationElement(DateTime notificationTime, NotificationTypes notificationType)
        {
            NotificationTime = notificationTime;
            NotificationType = notificationType;
        }

        public DateTime NotificationTime { get; set; }
        public NotificationTypes NotificationType { get; set; }

    }
}
