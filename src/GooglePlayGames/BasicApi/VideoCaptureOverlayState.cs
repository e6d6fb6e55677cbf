namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Overlay UI state.
    ///
    /// Note: overlay UI elements can be provided by a 3rd party
    /// and we are unaware of that. So be prepared to get
    /// unexpected events.
    /// </summary>
    public enum VideoCaptureOverlayState
    {
        /// <summary>
        /// Unknown overlay state.
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// Overlay UI is shown.
        /// </summary>
        Shown = 1,

        /// <summary>
        /// Streaming mode selected.
        /// </summary>
        Started = 2,

        /// <summary>
        /// Video capturing mode selected.
        /// </summary>
        Stopped = 3,

        /// <summary>
        /// Overlay UI is closed.
        /// </summary>
        Dismissed = 4,
    }
}
