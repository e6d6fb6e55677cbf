namespace Core.Shared.GameLogic.Aspects
{
    /// <summary>
    /// Aspect whose state arrives over the network.
    /// </summary>
    public interface INetworkAspect : IAspect
    {
    }
}
