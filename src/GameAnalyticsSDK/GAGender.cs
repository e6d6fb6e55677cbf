/*
 * Gender values; Undefined is 0 and therefore the default.
 */
namespace GameAnalyticsSDK
{
    public enum GAGender
    {
        Undefined = 0,
        male      = 1,
        female    = 2,
    }
}
