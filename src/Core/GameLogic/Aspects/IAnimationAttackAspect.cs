namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Aspect that animates the owner's attacks.
    /// </summary>
    public interface IAnimationAttackAspect : global::Core.Shared.GameLogic.Aspects.IAspect
    {
    }
}
