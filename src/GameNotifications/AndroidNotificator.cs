/*
 * Schedules and cancels local Android notifications by calling static methods on a Java class
 * through Unity's Java bridge. The base class decides when to schedule. ScheduleNotification turns
 * one list entry into a delay in seconds plus a localized title and message. SendNotification then
 * forwards these with fixed icon names, a fixed color and the activity class name. Each
 * notification uses its type's integer value as its id, and CancelAllNotifications clears every
 * pending one in one call.
 */
using System;
using UnityEngine;

namespace GameNotifications
{
    #region Notificator
    public class AndroidNotificator : Notification
    {
        /// <summary>
        /// Java class whose static SetNotification and CancelAll methods receive every call made
        /// here.
        /// </summary>
        private static string fullClassName = "net.agasper.unitynotification.UnityNotificationManager";
        private static string mainActivityClassName = "com.unity3d.player.UnityPlayerNativeActivity";

        /// <summary>
        /// These integer values are passed unchanged to the Java side as the execution mode.
        /// </summary>
        public enum NotificationExecuteMode
        {
            Inexact = 0,
            Exact = 1,
            ExactAndAllowWhileIdle = 2
        }

        public AndroidNotificator() : base()
        {

        }

        public override void Init()
        {
            CancelAllNotifications();
        }

        protected override void ScheduleNotification(NotificationElement notificationElement)
        {
            // The base class calls this only for times still in the future, so the delay is
            // positive. The int cast truncates it, so a time 90.7 s away gives 90.
            TimeSpan notificationDuration = notificationElement.NotificationTime - DateTime.Now;
            SendNotification(
                (int)notificationElement.NotificationType,
                (int)notificationDuration.TotalSeconds,
                NotificationsTextCollection.GetNotificationTitle((int)notificationElement.NotificationType),
                NotificationsTextCollection.GetNotificationMessage((int)notificationElement.NotificationType),
                Color.white,
                true,
                true,
                true,
                "",
                NotificationExecuteMode.Inexact);
        }

        static void SendNotification(int id, long delay, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "", NotificationExecuteMode executeMode = NotificationExecuteMode.Inexact)
        {
            AndroidJavaClass javaClass = new AndroidJavaClass(fullClassName);
            if (javaClass != null)
            {
                bgColor = new Color(0.77f, 0.15f, 0.16f, 1f);
                // The delay goes over in milliseconds (delay * 1000). The color goes over as one
                // integer r*65536 + g*256 + b, so r=1, g=2, b=3 gives 66051. The message string
                // fills two argument slots.
                javaClass.CallStatic("SetNotification",
                    id, delay * 1000, title, message, message, sound ? 1 : 0, vibrate ? 1 : 0, lights ? 1 : 0,
                    "app_icon", "app_icon_transparent", bgColor.r * 256 * 256 + bgColor.g * 256 + bgColor.b, (int)executeMode, mainActivityClassName);
            }
        }

        public override void CancelAllNotifications()
        {
            AndroidJavaClass javaClass = new AndroidJavaClass(fullClassName);
            if (javaClass != null)
            {
                javaClass.CallStatic("CancelAll");
            }
        }
    }
    #endregion
}
