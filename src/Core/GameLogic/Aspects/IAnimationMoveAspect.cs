namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Aspect that animates the owner's movement.
    /// </summary>
    public interface IAnimationMoveAspect : global::Core.Shared.GameLogic.Aspects.IAspect
    {
    }
}
