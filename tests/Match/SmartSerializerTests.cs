/*
 * Drives a SmartSerializer through a small owner that registers a chosen number of synced floats.
 * An initial read fills every value in order. Later delta reads start with a dirty mask whose
 * width follows the variable count (a byte up to 8, a ushort up to 16, a uint beyond), and only
 * the flagged values follow it. A mask of zero reports no change.
 */
using System.Collections.Generic;
using Shared.UnityHelpers.NetworkExtension;
using UnityEngine.Networking;
using Xunit;

namespace Game.Tests.Match
{
    public class SmartSerializerTests
    {
        /// <summary>An owner with a given number of synced floats, as aspects register them.</summary>
        private class Owner : ISmartSerializerOwner
        {
            public readonly List<SerializableFloat> Values = new List<SerializableFloat>();
            private readonly SmartSerializer serializer;
            private readonly int count;

            public Owner(int count)
            {
                this.count = count;
                serializer = new SmartSerializer(this);
            }

            public void InitializeSerializableVariables()
            {
                // Registration order sets each value's bit in the mask: Values[i] answers to bit
                // i.
                for (int i = 0; i < count; i++)
                {
                    Values.Add(new SerializableFloat());
                    AddNewVariable(Values[i]);
                }
            }

            public void AddNewVariable(ISerializableVariable newVariable)
            {
                serializer.AddNewVariable(newVariable);
            }

            /// <summary>
            /// Returns the serializer's report of whether any value changed, which OnDeserialize
            /// below drops.
            /// </summary>
            public bool Read(NetworkReader reader, bool initial)
            {
                return serializer.OnDeserialize(reader, initial);
            }

            public void OnDeserialize(NetworkReader reader, bool initial)
            {
                serializer.OnDeserialize(reader, initial);
            }
        }

        /// <summary>A delta's dirty mask is as wide as the variable count needs, and only flagged values follow it.</summary>
        [Theory]
        [InlineData(3)]
        [InlineData(9)]
        [InlineData(20)]
        public void DeltaMaskWidthFollowsTheVariableCount(int count)
        {
            TestWorld.Reset();
            var owner = new Owner(count);
            // The initial read carries every value with no mask, so Values[i] starts at i.
            owner.Read(Transport.Read(w => { for (int i = 0; i < count; i++) w.Write((float)i); }), true);
            int last = count - 1;

            var writer = new NetworkWriter();
            // Bits 0 and last: for a count of 9 the mask is 1 | 256 = 0x101, written as a ushort,
            // and the two floats follow in bit order.
            ulong mask = 1UL | (1UL << last);
            if (count <= 8) writer.Write((byte)mask);
            else if (count <= 16) writer.Write((ushort)mask);
            else writer.Write((uint)mask);
            writer.Write(100f);
            writer.Write(200f);
            // The float after the delta shows the reader took the mask and the two flagged values
            // and nothing more.
            writer.Write(7f); // the next message in the stream
            var reader = new NetworkReader(writer);

            Assert.True(owner.Read(reader, false));
            Assert.Equal(100f, owner.Values[0].CurrentValue);
            // Value 1 is not flagged, so it keeps its initial 1.
            Assert.Equal(1f, owner.Values[1].CurrentValue);
            Assert.Equal(200f, owner.Values[last].CurrentValue);
            Assert.Equal(7f, reader.ReadSingle());
        }

        /// <summary>An empty mask changes nothing and reports no change.</summary>
        [Fact]
        public void EmptyMaskReportsNoChange()
        {
            TestWorld.Reset();
            var owner = new Owner(2);
            owner.Read(Transport.Read(w => { w.Write(1f); w.Write(2f); }), true);

            // With two values the mask is one byte; zero flags nothing, so Values[1] keeps its
            // initial 2.
            Assert.False(owner.Read(Transport.Read(w => w.Write((byte)0)), false));
            Assert.Equal(2f, owner.Values[1].CurrentValue);
        }
    }
}
