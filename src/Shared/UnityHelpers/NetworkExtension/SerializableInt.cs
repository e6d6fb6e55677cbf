/*
 * Int network variable sent as a 32-bit integer; unlike the other typed variables, its start value
 * has no default and must be passed in.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Shared.UnityHelpers.NetworkExtension
{
    public class SerializableInt : SerializableVariable<int>
    {
        public SerializableInt(int startValue, bool necessarilySerialize = true, System.Action<int> onChangeValue = null) 
            : base(startValue, necessarilySerialize, onChangeValue)
        {
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(CurrentValue);
        }

        public override void Deserialize(NetworkReader networkReader)
        {
            CurrentValue = networkReader.ReadInt32();
        }
    }
}
