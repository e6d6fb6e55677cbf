namespace Core.Shared.GameLogic.Aspects
{
    /// <summary>
    /// Aspect that shows the timer until its owner spawns.
    /// </summary>
    public interface ISpawnTimerAspect : global::Core.Shared.GameLogic.Aspects.INetworkAspect
    {
    }
}
