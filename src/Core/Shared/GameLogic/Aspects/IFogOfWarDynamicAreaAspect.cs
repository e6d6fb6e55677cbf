namespace Core.Shared.GameLogic.Aspects
{
    /// <summary>
    /// Aspect that fog of war area that moves with its owner.
    /// </summary>
    public interface IFogOfWarDynamicAreaAspect : global::Core.Shared.GameLogic.Aspects.INetworkAspect
    {
    }
}
