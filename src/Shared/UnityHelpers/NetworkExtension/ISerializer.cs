/*
 * A single deserialization entry point, told whether the read carries the initial state.
 */
using UnityEngine.Networking;

namespace Shared.UnityHelpers.NetworkExtension
{
    public interface ISerializer
    {
        void OnDeserialize(NetworkReader networkReader, bool isInitialState);
    }
}
