namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Video quality level.
    /// </summary>
    public enum VideoQualityLevel
    {
        /// <summary>
        /// Unknown video quality level.
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// Standard definition (SD).
        /// </summary>
        SD = 0,

        /// <summary>
        /// 720p (HD).
        /// </summary>
        HD = 1,

        /// <summary>
        /// Ultra HD.
        /// </summary>
        XHD = 2,

        /// <summary>
        /// Full HD, corresponds to high bitrate.
        /// </summary>
        FullHD = 3,
    }
}
