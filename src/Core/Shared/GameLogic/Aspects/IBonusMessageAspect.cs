namespace Core.Shared.GameLogic.Aspects
{
    /// <summary>
    /// Aspect that shows the message of a picked-up bonus.
    /// </summary>
    public interface IBonusMessageAspect : global::Core.Shared.GameLogic.Aspects.INetworkAspect
    {
    }
}
