namespace Core.Shared.GameLogic.Aspects.ActionAspects
{
    /// <summary>
    /// Aspect that switches a bridge's collision when it is captured.
    /// </summary>
    public interface IChangeBridgeCollidableAspect : global::Core.Shared.GameLogic.Aspects.IAspect
    {
    }
}
