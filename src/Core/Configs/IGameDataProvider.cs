namespace Core.Configs
{
    /// <summary>
    /// Source of a config's raw data.
    /// </summary>
    public interface IGameDataProvider
    {
    }
}
