namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Recording mode - file or stream.
    /// </summary>
    public enum VideoCaptureMode
    {
        /// <summary>
        /// Unknown mode (that probably means that video is not in progress).
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// Record in a local file (streaming is off).
        /// </summary>
        File = 0,

        /// <summary>
        /// Streaming is on.
        /// </summary>
        Stream = 1,
    }
}
