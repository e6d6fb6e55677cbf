namespace Core.Shared.GameLogic.GameObjects
{
    /// <summary>
    /// Aspect that collects the user's match statistics.
    /// </summary>
    public interface IUserStatisticAspect : global::Core.Shared.GameLogic.Aspects.INetworkAspect
    {
    }
}
