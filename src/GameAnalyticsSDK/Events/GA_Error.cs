namespace GameAnalyticsSDK.Events
{
    using Wrapper;

    /// <summary>
    /// This class contains all error events of the SDK
    /// </summary>
    public static class GA_Error
    {
        /// <summary>
        /// Adds a error event
        /// </summary>
        /// <param name="severity">Severity od the error event</param>
        /// <param name="message">A message describing the error event</param>
        public static void NewEvent(GAErrorSeverity severity, string message)
        {
            CreateNewEvent(severity, message);
        }

        /// <summary>
        /// Single funnel for error events, so every error goes through one wrapper call.
        /// </summary>
        private static void CreateNewEvent(GAErrorSeverity severity, string message)
        {
            GA_Wrapper.AddErrorEvent(severity, message);
        }
    }
}
