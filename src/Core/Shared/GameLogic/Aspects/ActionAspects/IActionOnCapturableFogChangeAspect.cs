namespace Core.Shared.GameLogic.Aspects.ActionAspects
{
    /// <summary>
    /// Aspect that acts when a capturable changes the fog of war.
    /// </summary>
    public interface IActionOnCapturableFogChangeAspect : global::Core.Shared.GameLogic.Aspects.IAspect
    {
    }
}
