/*
 * Implements the notification base class for iOS without any platform calls: scheduling and
 * cancelling do nothing, and Init only calls the empty cancel.
 */
using UnityEngine;

namespace GameNotifications
{
    public class IOSNotificator : Notification
    {
        public IOSNotificator()
        {

        }

        public override void Init()
        {
            CancelAllNotifications();
        }

        protected override void ScheduleNotification(NotificationElement notificationElement)
        {
        }

        public override void CancelAllNotifications()
        {
        }
    }
}
