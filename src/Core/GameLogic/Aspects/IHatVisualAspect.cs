namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Aspect that shows the hat of the owner.
    /// </summary>
    public interface IHatVisualAspect : global::Core.Shared.GameLogic.Aspects.IAspect
    {
    }
}
