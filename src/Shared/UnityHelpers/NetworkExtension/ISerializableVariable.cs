/*
 * A variable that writes itself to a NetworkWriter and reads itself from a NetworkReader. It has a
 * force-serialize flag and an OnChange callback that takes an ISerializableVariable.
 */
using System;
using UnityEngine.Networking;

namespace Shared.UnityHelpers.NetworkExtension
{
    public interface ISerializableVariable
    {
        bool NecessarilySerialize { get; set; }

        Action<ISerializableVariable> OnChange { get; set; }

        void Serialize(NetworkWriter writer);

        void Deserialize(NetworkReader networkReader);
    }
}
