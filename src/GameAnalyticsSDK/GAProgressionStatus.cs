/*
 * Progression event status; Undefined is 0, followed by Start, Complete and Fail.
 */
namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Undefined = 0,
        Start     = 1,
        Complete  = 2,
        Fail      = 3,
    }
}
