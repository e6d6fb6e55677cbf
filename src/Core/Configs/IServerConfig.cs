namespace Core.Configs
{
    /// <summary>
    /// Marks a config whose data comes from the server rather than from the asset.
    /// </summary>
    public interface IServerConfig
    {
    }
}
