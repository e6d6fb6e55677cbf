namespace Core.Shared.GameLogic.Aspects.ActionAspects
{
    /// <summary>
    /// Aspect that acts on a respawn phase.
    /// </summary>
    public interface IRespawnPhaseActionAspect : global::Core.Shared.GameLogic.Aspects.IAspect
    {
    }
}
