namespace Core.Shared.GameLogic.Aspects.CaptureAspects.Visuals
{
    /// <summary>
    /// Aspect that UI visual of a capturable object.
    /// </summary>
    public interface IUIVisualAspect : global::Core.Shared.GameLogic.Aspects.IAspect
    {
    }
}
