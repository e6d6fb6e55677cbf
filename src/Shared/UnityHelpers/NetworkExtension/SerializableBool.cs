/*
 * Bool network variable: it writes and reads one boolean, and because a received value goes
 * through CurrentValue, change events fire only when the value differs.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Shared.UnityHelpers.NetworkExtension
{
    public class SerializableBool : SerializableVariable<bool>
    {
        public SerializableBool(bool startValue = false, bool necessarilySerialize = true, System.Action<bool> onChangeValue = null) 
            : base(startValue, necessarilySerialize, onChangeValue)
        {
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(CurrentValue);
        }

        public override void Deserialize(NetworkReader networkReader)
        {
            CurrentValue = networkReader.ReadBoolean();
        }
    }
}
