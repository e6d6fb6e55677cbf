// Stand-in for the Unity engine (UnityEngine.Networking.NetworkReader): reads back what NetworkWriter wrote.
using System;
using System.Text;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Reads little-endian values from a byte buffer in the order NetworkWriter wrote them.
    /// Reading past the end throws.
    /// </summary>
    public class NetworkReader
    {
        private readonly byte[] buffer;
        private readonly int length;
        private int position;

        public NetworkReader()
        {
            buffer = new byte[0];
        }

        public NetworkReader(byte[] buffer)
        {
            this.buffer = buffer ?? new byte[0];
            length = this.buffer.Length;
        }

        public NetworkReader(NetworkWriter writer)
        {
            buffer = writer.ToArray();
            length = buffer.Length;
        }

        public uint Position
        {
            get { return (uint)position; }
        }

        public int Length
        {
            get { return length; }
        }

        private ulong ReadRaw(int count)
        {
            if (position + count > length)
            {
                throw new IndexOutOfRangeException("NetworkReader: read past the end (" + position + "+" + count + " > " + length + ")");
            }
            ulong value = 0;
            for (int i = 0; i < count; i++)
            {
                value |= (ulong)buffer[position++] << (8 * i);
            }
            return value;
        }

        public byte ReadByte() { return (byte)ReadRaw(1); }
        public bool ReadBoolean() { return ReadRaw(1) == 1; }
        public short ReadInt16() { return (short)ReadRaw(2); }
        public ushort ReadUInt16() { return (ushort)ReadRaw(2); }
        public int ReadInt32() { return (int)ReadRaw(4); }
        public uint ReadUInt32() { return (uint)ReadRaw(4); }
        public ulong ReadUInt64() { return ReadRaw(8); }
        public float ReadSingle() { return BitConverter.UInt32BitsToSingle(ReadUInt32()); }
        public double ReadDouble() { return BitConverter.UInt64BitsToDouble(ReadUInt64()); }

        public string ReadString()
        {
            // This stub checks no upper limit on the length, whereas Unity throws for a string of
            // 32 KB or more.
            ushort count = ReadUInt16();
            if (count == 0)
            {
                return "";
            }
            byte[] bytes = ReadBytes(count);
            return Encoding.UTF8.GetString(bytes);
        }

        public byte[] ReadBytes(int count)
        {
            if (count < 0 || position + count > length)
            {
                throw new IndexOutOfRangeException("NetworkReader: ReadBytes(" + count + ") past the end");
            }
            byte[] result = new byte[count];
            Array.Copy(buffer, position, result, 0, count);
            position += count;
            return result;
        }

        /// <summary>
        /// Reads what WriteBytesFull wrote; length 0 gives an empty array.
        /// </summary>
        public byte[] ReadBytesAndSize()
        {
            ushort count = ReadUInt16();
            if (count == 0)
            {
                return new byte[0];
            }
            return ReadBytes(count);
        }

        public uint ReadPackedUInt32()
        {
            byte a0 = ReadByte();
            if (a0 < 241)
            {
                return a0;
            }
            byte a1 = ReadByte();
            if (a0 <= 248)
            {
                return (uint)(240 + 256 * (a0 - 241) + a1);
            }
            byte a2 = ReadByte();
            if (a0 == 249)
            {
                return (uint)(2288 + 256 * a1 + a2);
            }
            if (a0 == 250)
            {
                return (uint)(a1 | (a2 << 8) | (ReadByte() << 16));
            }
            if (a0 == 251)
            {
                return (uint)(a1 | (a2 << 8) | (ReadByte() << 16) | (ReadByte() << 24));
            }
            throw new IndexOutOfRangeException("ReadPackedUInt32() failure: " + a0);
        }

        public Vector3 ReadVector3()
        {
            return new Vector3(ReadSingle(), ReadSingle(), ReadSingle());
        }

        public Quaternion ReadQuaternion()
        {
            return new Quaternion(ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle());
        }

        public NetworkInstanceId ReadNetworkId()
        {
            return new NetworkInstanceId(ReadPackedUInt32());
        }

        public NetworkHash128 ReadNetworkHash128()
        {
            return new NetworkHash128(ReadUInt64(), ReadUInt64());
        }
    }
}
