namespace Core.Shared.GameLogic.Aspects.PointVisual
{
    /// <summary>
    /// Aspect that plays the sounds of a capture point.
    /// </summary>
    public interface IPointSoundVisualAspect : global::Core.Shared.GameLogic.Aspects.IAspect
    {
    }
}
