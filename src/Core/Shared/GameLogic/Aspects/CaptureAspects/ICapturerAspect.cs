namespace Core.Shared.GameLogic.Aspects.CaptureAspects
{
    using global::Core.Shared.GameLogic.GameObjects;
    using global::Core.Shared.GameLogic.Configures;
    

    /// <summary>
    /// Contract for a capturer that exposes only a read-only float capture coefficient.
    /// </summary>
    public interface ICapturerAspect : IAspect, global::Core.GameLogic.IReleasable
    {
        float CaptureCoefficient {get; }
    }
}
