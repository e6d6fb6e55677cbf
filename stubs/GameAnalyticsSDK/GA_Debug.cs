// Stand-in for the GameAnalytics SDK (GA_Debug): keeps whether the SDK's warning messages are shown.
namespace GameAnalyticsSDK.Events
{
    /// <summary>
    /// Debug options of the SDK: whether its warning messages are shown.
    /// </summary>
    public static class GA_Debug
    {
        public static bool WarningMessageEnabled { get; private set; } = true;

        public static void SetWarningMessageEnabled(bool isActive)
        {
            WarningMessageEnabled = isActive;
        }
    }
}
