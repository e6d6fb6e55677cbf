namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// The collection from which to show the leaderboard.
    /// </summary>
    public enum LeaderboardCollection
    {
        /// <summary>
        /// All scores for the game (public).
        /// </summary>
        Public = 1,

        /// <summary>
        /// Only scores from friends (social).
        /// </summary>
        Social = 2,
    }
}
