namespace Core.Shared.GameLogic.GameObjects
{
    /// <summary>
    /// Aspect that the hog's ultimate.
    /// </summary>
    public interface IHogUltAspect : global::Core.Shared.GameLogic.Aspects.INetworkAspect
    {
    }
}
