namespace Core.Configs
{
    /// <summary>
    /// Source of a config's raw data.
    /// </summary>
    public interface IGameDataProvider
    {
        /// <summary>
        /// True when the data is a table (a list of rows).
        /// </summary>
        bool IsTable { get; }

        /// <summary>
        /// The raw data, or null when there is none.
        /// </summary>
        string GetData();
    }
}
