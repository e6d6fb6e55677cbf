namespace Core.Shared.GameLogic.Configures.Upgrades
{
    /// <summary>
    /// An upgradable entity made from an upgrades config.
    /// </summary>
    public interface IUpgrade
    {
    }
}
