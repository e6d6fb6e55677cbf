using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    /// Control the visibility of events fetched via
    /// fetchAll.
    /// </summary>
    public enum EventVisibility
    {
        /// <summary>
        /// Show only events that are publicly visible and
        /// have incremented since the last fetchAll call.
        /// </summary>
        Hidden = 1,

        /// <summary>
        /// Show all events that are publicly visible.
        /// </summary>
        Revealed = 2,
    }
}
