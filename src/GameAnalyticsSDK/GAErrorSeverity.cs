/*
 * Error severity levels, from Undefined at 0 up to Critical at 5.
 */
namespace GameAnalyticsSDK
{
    public enum GAErrorSeverity
    {
        Undefined = 0,
        Debug     = 1,
        Info      = 2,
        Warning   = 3,
        Error     = 4,
        Critical  = 5,
    }
}
