/*
 * Float network variable carried as a single; received values pass through CurrentValue, so
 * listeners hear only about values that are not equal to the current one.
 */
using UnityEngine.Networking;

namespace Shared.UnityHelpers.NetworkExtension
{
    public class SerializableFloat : SerializableVariable<float>
    {
        public SerializableFloat(float startValue = 0f, bool necessarilySerialize = true, System.Action<float> onChangeValue = null) 
            : base(startValue, necessarilySerialize, onChangeValue)
        {
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(CurrentValue);
        }

        public override void Deserialize(NetworkReader networkReader)
        {
            CurrentValue = networkReader.ReadSingle();
        }
    }
}
