namespace Core.Shared.GameLogic.Aspects
{
    /// <summary>
    /// Aspect that AI control of a tutorial unit.
    /// </summary>
    public interface ITutorialAIControlAspect : global::Core.Shared.GameLogic.Aspects.IAspect
    {
    }
}
