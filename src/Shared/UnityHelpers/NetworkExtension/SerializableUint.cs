/*
 * Unsigned network variable written with Write(uint) and read with ReadUInt32, so both sides must
 * use this pair to keep the stream aligned; the start value defaults to 0.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Shared.UnityHelpers.NetworkExtension
{
    public class SerializableUint : SerializableVariable<uint>
    {
        public SerializableUint(uint startValue = 0, bool necessarilySerialize = true, System.Action<uint> onChangeValue = null) 
            : base(startValue, necessarilySerialize, onChangeValue)
        {
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(CurrentValue);
        }

        public override void Deserialize(NetworkReader networkReader)
        {
            CurrentValue = networkReader.ReadUInt32();
        }
    }
}
