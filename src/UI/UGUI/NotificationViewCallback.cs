/*
 * A callback delegate that receives a bool result from a notification view.
 */
namespace UI.UGUI
{
    public delegate void NotificationViewCallback(bool result);
}
