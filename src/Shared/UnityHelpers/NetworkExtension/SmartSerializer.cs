/*
 * Reads a list of registered variables from a UNet stream. An initial-state message carries every
 * variable in registration order, while later messages begin with a dirty bitmask and carry only
 * the flagged variables. The owner registers its variables in InitializeSerializableVariables,
 * which is called on the first initial state, and the sender must use the same order and count.
 */
using System.Collections.Generic;
using UnityEngine.Networking;

namespace Shared.UnityHelpers.NetworkExtension
{
    public sealed class SmartSerializer
    {
        private ISmartSerializerOwner owner;
        private readonly List<ISerializableVariable> variables = new List<ISerializableVariable>();

        public SmartSerializer(ISmartSerializerOwner owner)
        {
            this.owner = owner;
        }

        public void AddNewVariable(ISerializableVariable newVariable)
        {
            variables.Add(newVariable);
        }

        /// <summary>
        /// The mask width follows the variable count: up to 8 uses a byte, up to 16 a ushort, up to
        /// 32 a uint, and otherwise a ulong; 10 variables means a 2-byte mask.
        /// </summary>
        private ulong ReadMask(NetworkReader networkReader)
        {
            ulong mask = 0;
            var count = variables.Count;

            if (count <= 8)
            {
                mask = networkReader.ReadByte();
            }
            else if (count <= 16)
            {
                mask = networkReader.ReadUInt16();
            }
            else if (count <= 32)
            {
                mask = networkReader.ReadUInt32();
            }
            else
            {
                mask = networkReader.ReadUInt64();
            }

            return mask;
        }


        public bool OnDeserialize(NetworkReader networkReader, bool isInitialState)
        {
            if (isInitialState && variables.Count <= 0)
            {
                owner.InitializeSerializableVariables();
            }
            
            if (variables.Count <= 0)
            {
                return false;
            }
            
            ulong dirtyMask = 0;
            
            if (!isInitialState)
            {
                dirtyMask = ReadMask(networkReader);
            }
            
            // Bit i selects variable i; mask 0b101 reads variables 0 and 2, in that order, and
            // leaves the rest unchanged.
            for (var index = 0; index < variables.Count; index++)
            {
                var currentBit = (ulong) 1 << index;
                if (isInitialState || (dirtyMask & currentBit) != 0)
                {
                    variables[index].Deserialize(networkReader);
                }
            }

            // Returns true when anything was read, which owners use to decide whether to raise
            // their change notification.
            return isInitialState || dirtyMask != 0;
        }
    }
}
