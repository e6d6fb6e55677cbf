namespace Shared.UnityHelpers.NetworkExtension
{
    /// <summary>
    /// Marks an object whose state is synchronised over the network, either a NetworkBehaviour or
    /// a serializer owned by one.
    /// </summary>
    public interface INetworkBehaviour
    {
    }
}
