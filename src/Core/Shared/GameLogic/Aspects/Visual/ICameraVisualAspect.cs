namespace Core.Shared.GameLogic.Aspects.Visual
{
    /// <summary>
    /// Aspect that camera that follows the user's unit.
    /// </summary>
    public interface ICameraVisualAspect : global::Core.Shared.GameLogic.Aspects.IAspect
    {
    }
}
