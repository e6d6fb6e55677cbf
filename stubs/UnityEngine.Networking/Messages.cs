// Stand-in for the Unity engine (UnityEngine.Networking messages): MessageBase, NetworkMessage, MsgType, ids and the connection settings.
using System;

namespace UnityEngine.Networking
{
    /// <summary>
    /// A message body; subclasses write and read their own fields.
    /// </summary>
    public abstract class MessageBase
    {
        public virtual void Deserialize(NetworkReader reader)
        {
        }

        public virtual void Serialize(NetworkWriter writer)
        {
        }
    }

    /// <summary>
    /// A received message: its type, the connection it came on and a reader over its payload.
    /// </summary>
    public class NetworkMessage
    {
        public short msgType;
        public NetworkConnection conn;
        public NetworkReader reader;
        public int channelId;

        public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new()
        {
            TMsg msg = new TMsg();
            msg.Deserialize(reader);
            return msg;
        }
    }

    /// <summary>
    /// A handler for one message type.
    /// </summary>
    public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

    /// <summary>
    /// The engine's own message ids used by the code.
    /// </summary>
    public class MsgType
    {
        public const short ObjectDestroy = 1;
        public const short Rpc = 2;
        public const short ObjectSpawn = 3;
        public const short Owner = 4;
        public const short Command = 5;
        public const short UpdateVars = 8;
        public const short ObjectSpawnScene = 10;
        public const short Connect = 32;
        public const short Disconnect = 33;
        public const short Error = 34;
    }

    /// <summary>
    /// The network id of an object, sent as a packed UInt32.
    /// </summary>
    [Serializable]
    public struct NetworkInstanceId : IEquatable<NetworkInstanceId>
    {
        private readonly uint value;

        public NetworkInstanceId(uint value)
        {
            this.value = value;
        }

        public uint Value
        {
            get { return value; }
        }

        public bool Equals(NetworkInstanceId other)
        {
            return value == other.value;
        }

        public override bool Equals(object obj)
        {
            return obj is NetworkInstanceId other && Equals(other);
        }

        public override int GetHashCode()
        {
            return (int)value;
        }

        public override string ToString()
        {
            return value.ToString();
        }
    }

    /// <summary>
    /// The asset id of a spawnable prefab: 16 bytes, written as they are.
    /// </summary>
    [Serializable]
    public struct NetworkHash128 : IEquatable<NetworkHash128>
    {
        private readonly ulong low;
        private readonly ulong high;

        internal NetworkHash128(ulong low, ulong high)
        {
            this.low = low;
            this.high = high;
        }

        internal ulong Low
        {
            get { return low; }
        }

        internal ulong High
        {
            get { return high; }
        }

        public bool IsValid()
        {
            return low != 0 || high != 0;
        }

        /// <summary>
        /// Reads up to 32 hex digits, the first pair giving the first byte.
        /// </summary>
        public static NetworkHash128 Parse(string text)
        {
            byte[] bytes = new byte[16];
            for (int i = 0; i < 16 && 2 * i + 1 < text.Length; i++)
            {
                bytes[i] = Convert.ToByte(text.Substring(2 * i, 2), 16);
            }
            return new NetworkHash128(BitConverter.ToUInt64(bytes, 0), BitConverter.ToUInt64(bytes, 8));
        }

        public bool Equals(NetworkHash128 other)
        {
            return low == other.low && high == other.high;
        }

        public override bool Equals(object obj)
        {
            return obj is NetworkHash128 other && Equals(other);
        }

        public override int GetHashCode()
        {
            return low.GetHashCode() ^ high.GetHashCode();
        }

        public override string ToString()
        {
            return BitConverter.ToString(BitConverter.GetBytes(low)).Replace("-", "") + BitConverter.ToString(BitConverter.GetBytes(high)).Replace("-", "");
        }
    }

    /// <summary>
    /// Keeps the script-to-channel table the generated code registers; nothing checks it here.
    /// </summary>
    public class NetworkCRC
    {
        public static void RegisterBehaviour(string name, int channel)
        {
        }
    }

    /// <summary>
    /// Size of the acknowledgement window; kept, not used, by the in-process transport.
    /// </summary>
    public enum ConnectionAcksType
    {
        Acks32 = 1,
        Acks128 = 4,
    }

    /// <summary>
    /// Transport error codes handed to the MsgType.Error handler.
    /// </summary>
    public enum NetworkError
    {
        Ok = 0,
        Timeout = 6,
    }

    /// <summary>
    /// Connection settings; the in-process transport keeps them and needs none of them.
    /// </summary>
    [Serializable]
    public class ConnectionConfig
    {
        public ushort PacketSize = 1440;
        public ConnectionAcksType AcksType = ConnectionAcksType.Acks32;
        public byte NetworkDropThreshold = 5;
        public byte OverflowDropThreshold = 5;
    }
}
