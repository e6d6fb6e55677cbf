/*
 * Checks that the notifications handler only queues reminders while the game runs and posts them
 * when the app pauses. Each post is detected by a SetNotification line in Unity's log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameNotifications;
using UnityEngine;
using Xunit;

namespace Game.Tests.Economy
{
    public class NotificationsHandlerTests
    {
        [Fact]
        public void RemindersWaitWhileTheGameIsOpenAndArePostedOnPause()
        {
            TestWorld.Menu();
            var handler = UnityEngine.Object.FindObjectOfType<NotificationsHandler>();
            var posted = new List<string>();
            // The log hook collects only SetNotification lines, so posted counts reminders
            // actually posted.
            Application.LogCallback onLog = (text, stack, type) =>
            {
                if (text.Contains("SetNotification"))
                {
                    posted.Add(text);
                }
            };
            Application.logMessageReceived += onLog;
            try
            {
                handler.ScheduleChestNotification(TimeSpan.FromHours(3), 1);
                // A chest that is already open cancels its reminder.
                handler.ScheduleChestNotification(TimeSpan.Zero, 1);
                handler.ScheduleDailyRewardNotification(TimeSpan.FromHours(1));

                // Reads the handler's deviceNotification field and its notifications list to see
                // what is queued but not yet posted.
                var device = (Notification)TestWorld.Get(handler, "deviceNotification");
                var pending = (List<NotificationElement>)TestWorld.Get(device, "notifications");
                // The chest entry is gone after the zero-delay call, leaving the daily reward and
                // a ForgetAboutGame reminder the handler adds itself.
                Assert.Equal(new[] { NotificationTypes.DailyReward, NotificationTypes.ForgetAboutGame },
                    pending.Select(n => n.NotificationType));
                Assert.Empty(posted);

                handler.OnApplicationPause(true);
                // Pausing posts both queued reminders, one log line each.
                Assert.Equal(2, posted.Count);
            }
            finally
            {
                // Unsubscribing in finally keeps the static log event from collecting into later
                // tests even when an assert throws.
                Application.logMessageReceived -= onLog;
            }
        }
    }
}
