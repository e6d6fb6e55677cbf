namespace Core.Shared.GameLogic.Aspects
{
    /// <summary>
    /// Aspect that adds money on each tick.
    /// </summary>
    public interface IMoneyAdderPerTick : global::Core.Shared.GameLogic.Aspects.IAspect
    {
    }
}
