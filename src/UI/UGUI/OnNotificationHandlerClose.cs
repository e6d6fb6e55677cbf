/*
 * A callback delegate that receives the NotificationViewHandler being closed.
 */
namespace UI.UGUI
{
    public delegate void OnNotificationHandlerClose(NotificationViewHandler handler);
}
