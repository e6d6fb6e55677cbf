/*
 * Notification view kinds: info, warning, error, or a yes/no action.
 */
namespace UI.UGUI
{
    public enum NotificationViewType
    {
        InfoNotificationView = 0,
        WarningNotificationView = 1,
        ErrorNotificationView = 2,
        YesNoActionView = 3,
    }
}
