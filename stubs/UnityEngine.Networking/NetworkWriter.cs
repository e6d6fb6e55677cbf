// Stand-in for the Unity engine (UnityEngine.Networking.NetworkWriter): a little-endian byte writer in UNET's wire format.
using System;
using System.Text;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Writes values into a growing buffer. Strings and byte arrays carry a UInt16 length; packed
    /// integers use UNET's variable-length encoding. StartMessage/FinishMessage frame a message as
    /// [UInt16 payload size][Int16 message type][payload].
    /// </summary>
    public class NetworkWriter
    {
        private byte[] buffer;
        private int position;

        public NetworkWriter()
        {
            buffer = new byte[64];
        }

        public byte[] ToArray()
        {
            byte[] result = new byte[position];
            Array.Copy(buffer, result, position);
            return result;
        }

        public byte[] AsArray()
        {
            return buffer;
        }

        public void SeekZero()
        {
            position = 0;
        }

        public void StartMessage(short msgType)
        {
            SeekZero();
            Write((ushort)0);
            Write(msgType);
        }

        /// <summary>
        /// Puts the payload size (everything after the 4-byte header) into the first two bytes.
        /// </summary>
        public void FinishMessage()
        {
            ushort size = (ushort)(position - 4);
            buffer[0] = (byte)(size & 0xff);
            buffer[1] = (byte)(size >> 8);
        }

        private void Grow(int count)
        {
            if (position + count <= buffer.Length) return;
            int size = Math.Max(buffer.Length * 2, position + count);
            Array.Resize(ref buffer, size);
        }

        private void WriteRaw(ulong value, int count)
        {
            Grow(count);
            for (int i = 0; i < count; i++)
            {
                buffer[position++] = (byte)(value >> (8 * i));
            }
        }

        public void Write(byte value)
        {
            Grow(1);
            buffer[position++] = value;
        }

        public void Write(bool value) { Write((byte)(value ? 1 : 0)); }
        public void Write(short value) { WriteRaw((ushort)value, 2); }
        public void Write(ushort value) { WriteRaw(value, 2); }
        public void Write(int value) { WriteRaw((uint)value, 4); }
        public void Write(uint value) { WriteRaw(value, 4); }
        public void Write(ulong value) { WriteRaw(value, 8); }
        public void Write(float value) { Write(BitConverter.SingleToUInt32Bits(value)); }
        public void Write(double value) { Write(BitConverter.DoubleToUInt64Bits(value)); }

        /// <summary>
        /// UInt16 byte count and UTF-8 bytes; null goes out as an empty string.
        /// </summary>
        public void Write(string value)
        {
            if (value == null)
            {
                Write((ushort)0);
                return;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            if (bytes.Length > ushort.MaxValue)
            {
                throw new IndexOutOfRangeException("Serialize(string) too long: " + bytes.Length);
            }
            Write((ushort)bytes.Length);
            WriteBytes(bytes, 0, bytes.Length);
        }

        private void WriteBytes(byte[] bytes, int offset, int count)
        {
            Grow(count);
            Array.Copy(bytes, offset, buffer, position, count);
            position += count;
        }

        /// <summary>
        /// UInt16 length then the bytes; null is written as length 0.
        /// </summary>
        public void WriteBytesFull(byte[] bytes)
        {
            if (bytes == null)
            {
                Write((ushort)0);
                return;
            }
            if (bytes.Length > ushort.MaxValue)
            {
                throw new IndexOutOfRangeException("WriteBytesFull too long: " + bytes.Length);
            }
            Write((ushort)bytes.Length);
            WriteBytes(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// 1 byte up to 240, 2 up to 2287, 3 up to 67823, then a marker byte and 3 or 4 bytes.
        /// </summary>
        public void WritePackedUInt32(uint value)
        {
            if (value <= 240)
            {
                Write((byte)value);
            }
            else if (value <= 2287)
            {
                Write((byte)((value - 240) / 256 + 241));
                Write((byte)((value - 240) % 256));
            }
            else if (value <= 67823)
            {
                Write((byte)249);
                Write((byte)((value - 2288) / 256));
                Write((byte)((value - 2288) % 256));
            }
            else if (value <= 16777215)
            {
                Write((byte)250);
                WriteRaw(value, 3);
            }
            else
            {
                Write((byte)251);
                WriteRaw(value, 4);
            }
        }

        public void Write(Vector3 value)
        {
            Write(value.x);
            Write(value.y);
            Write(value.z);
        }

        public void Write(Quaternion value)
        {
            Write(value.x);
            Write(value.y);
            Write(value.z);
            Write(value.w);
        }

        public void Write(NetworkInstanceId value)
        {
            WritePackedUInt32(value.Value);
        }

        public void Write(NetworkHash128 value)
        {
            Write(value.Low);
            Write(value.High);
        }
    }
}
