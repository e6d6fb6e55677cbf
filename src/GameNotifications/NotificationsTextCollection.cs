/*
 * Maps a notification type's integer value to localization keys for a title and a message, and
 * returns the localized strings.
 */
using UI.UGUI;

namespace GameNotifications
{
    /* Text collections */
    public class NotificationsTextCollection
    {
        /// <summary>
        /// Indexed directly by the integer id, so ids 0 to 4 are valid and any other id throws
        /// IndexOutOfRangeException. Each block here uses the same key for both title and message.
        /// </summary>
        private static NotificationsTextBlock[] notificationsTextCollection =
        {
            new NotificationsTextBlock("daily_reward_notification_message", "daily_reward_notification_message"),
            new NotificationsTextBlock("reward_chest_notification_message", "reward_chest_notification_message"),
            new NotificationsTextBlock("visit_long_enought_notification_title", "visit_long_enought_notification_title"),
            new NotificationsTextBlock("workshop_item_crafted_notification_message", "workshop_item_crafted_notification_message"),
            new NotificationsTextBlock("workshop_item_crafted_notification_message", "workshop_item_crafted_notification_message")

        };

        public static string GetNotificationTitle(int id)
        {
            return Localization.Get(notificationsTextCollection[id].Title, true);
        }

        public static string GetNotificationMessage(int id)
        {
            return Localization.Get(notificationsTextCollection[id].Message, true);
        }
    }

    /// <summary>
    /// Holds the two localization keys, not the display text.
    /// </summary>
    public class NotificationsTextBlock
    {
        public NotificationsTextBlock(string notificationTitle, string notificationMessage)
        {
            Title = notificationTitle;
            Message = notificationMessage;
        }

        public string Title { get; set; }

        public string Message { get; set; }
    }
}
