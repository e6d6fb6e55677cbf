namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Select where to get information. 
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// First try to retrieve from cache, if can't then retrieve from network.
        /// Success or error status will be reported.
        /// </summary>
        ReadCacheOrNetwork,
        /// <summary>
        /// Only read data from network. If not available,
        /// internal server error will be returned and data 
        /// will be null.
        /// </summary>
        ReadNetworkOnly
    }
}
