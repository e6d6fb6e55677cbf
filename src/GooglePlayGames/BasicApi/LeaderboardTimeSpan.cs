namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// The time span from which to filter scores.
    /// </summary>
    public enum LeaderboardTimeSpan
    {
        /// <summary>
        /// Filter scores within the last 24 hours (daily).
        /// </summary>
        Daily = 1,

        /// <summary>
        /// Filter scores within the last 7 days (weekly).
        /// </summary>
        Weekly = 2,

        /// <summary>
        /// Filter all scores (all time).
        /// </summary>
        AllTime = 3,
    }
}
