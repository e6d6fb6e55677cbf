/*
 * Direction of a resource flow: Source is 1, Sink is 2, and Undefined is 0 by default.
 */
namespace GameAnalyticsSDK
{
    public enum GAResourceFlowType
    {
        Undefined = 0,
        Source    = 1,
        Sink      = 2,
    }
}
