namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Aspect that plays sounds on animation events.
    /// </summary>
    public interface ISoundOnAnimationAspect : global::Core.Shared.GameLogic.Aspects.IAspect
    {
    }
}
