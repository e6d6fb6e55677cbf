/*
 * Kinds of notification with explicit values 0 to 4, with DailyReward first.
 */
namespace GameNotifications
{
    public enum NotificationTypes
    {
        DailyReward         = 0,
        ChestOpening        = 1,
        ForgetAboutGame     = 2,
        FirstItemAreCrafted = 3,
        LastItemAreCrafted  = 4,
    }
}
