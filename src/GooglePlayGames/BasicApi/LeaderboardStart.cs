namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Where in the leaderboard to start (top scores or player centered).
    /// </summary>
    public enum LeaderboardStart
    {
        /// <summary>
        /// Show the top scores.
        /// </summary>
        TopScores = 1,

        /// <summary>
        /// Show the player centered.
        /// </summary>
        PlayerCentered = 2,
    }
}
