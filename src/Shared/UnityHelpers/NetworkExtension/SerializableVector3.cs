/*
 * A network-synced Vector3 variable that writes and reads its current value with the Vector3
 * methods of NetworkWriter and NetworkReader.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace Shared.UnityHelpers.NetworkExtension
{

    public class SerializableVector3 : SerializableVariable<Vector3>
    {
        public SerializableVector3(Vector3 startValue, bool necessarilySerialize = true, Action<Vector3> onChangeValue = null) : base(
            startValue, necessarilySerialize, onChangeValue)
        {
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(CurrentValue);
        }

        /// <summary>
        /// Reads exactly the one Vector3 that Serialize writes, so both sides must stay in step.
        /// </summary>
        public override void Deserialize(NetworkReader networkReader)
        {
            CurrentValue = networkReader.ReadVector3();
        }
    }
}
