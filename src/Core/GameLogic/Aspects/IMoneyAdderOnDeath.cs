namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Aspect that adds money when its owner dies.
    /// </summary>
    public interface IMoneyAdderOnDeath : global::Core.Shared.GameLogic.Aspects.INetworkAspect
    {
    }
}
