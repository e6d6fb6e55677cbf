namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Aspect that shows the fire range of the owner's gun.
    /// </summary>
    public interface IFireRangeVisualAspect : global::Core.Shared.GameLogic.Aspects.IAspect
    {
    }
}
