namespace Core.GameLogic.Aspects.Monsters
{
    /// <summary>
    /// Aspect that adds money for damage dealt to its owner.
    /// </summary>
    public interface IMoneyAdderOnDamage : global::Core.Shared.GameLogic.Aspects.INetworkAspect
    {
    }
}
