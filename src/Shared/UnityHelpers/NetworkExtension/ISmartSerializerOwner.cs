/*
 * A network behaviour that deserializes and keeps a set of registered serializable variables.
 */
namespace Shared.UnityHelpers.NetworkExtension
{
    public interface ISmartSerializerOwner : ISerializer, INetworkBehaviour
    {
        void InitializeSerializableVariables();

        void AddNewVariable(ISerializableVariable newVariable);
    }
}
