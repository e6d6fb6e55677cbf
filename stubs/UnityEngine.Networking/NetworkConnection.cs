// Stand-in for the Unity engine (UnityEngine.Networking.NetworkConnection): one end of an in-process link; sends framed messages to its peer.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    /// <summary>
    /// One end of a link. Send frames the message as [UInt16 size][Int16 type][payload] and queues
    /// it for the other end, which hands it to the handler registered for its type.
    /// </summary>
    public class NetworkConnection
    {
        public int connectionId = -1;
        public string address;
        public bool isReady;

        private readonly Dictionary<short, NetworkMessageDelegate> handlers;
        private NetworkConnection peer;
        private bool connected;

        internal NetworkConnection(string address, Dictionary<short, NetworkMessageDelegate> handlers)
        {
            this.address = address;
            this.handlers = handlers;
        }

        /// <summary>
        /// In this stub the value is a flag that Link sets and Disconnect or Dropped clears,
        /// whereas Unity works it out from the connection's host id.
        /// </summary>
        public bool isConnected
        {
            get { return connected; }
        }

        internal static void Link(NetworkConnection a, NetworkConnection b)
        {
            a.peer = b;
            b.peer = a;
            a.connected = true;
            b.connected = true;
        }

        public bool Send(short msgType, MessageBase msg)
        {
            return SendByChannel(msgType, msg, 0);
        }

        public bool SendByChannel(short msgType, MessageBase msg, int channelId)
        {
            NetworkWriter writer = new NetworkWriter();
            writer.StartMessage(msgType);
            msg.Serialize(writer);
            writer.FinishMessage();
            return SendWriter(writer, channelId);
        }

        public bool SendWriter(NetworkWriter writer, int channelId)
        {
            byte[] bytes = writer.ToArray();
            return SendBytes(bytes, bytes.Length, channelId);
        }

        /// <summary>
        /// This stub does not check channelId against any channel configuration and only passes it,
        /// with a copy of the bytes, to the peer's handler; Unity rejects an invalid channelId and
        /// sends the bytes through that channel's buffer.
        /// </summary>
        public bool SendBytes(byte[] bytes, int numBytes, int channelId)
        {
            if (!connected || peer == null)
            {
                Debug.LogError("NetworkConnection.Send: not connected (connectionId " + connectionId + ")");
                return false;
            }
            byte[] frame = new byte[numBytes];
            System.Array.Copy(bytes, frame, numBytes);
            NetworkConnection target = peer;
            LocalTransport.Enqueue(() => target.Receive(frame, channelId));
            return true;
        }

        internal void Receive(byte[] frame, int channelId)
        {
            if (!connected)
            {
                return;
            }
            NetworkReader frameReader = new NetworkReader(frame);
            while (frameReader.Position + 4 <= frame.Length)
            {
                ushort size = frameReader.ReadUInt16();
                short msgType = frameReader.ReadInt16();
                NetworkReader payload = new NetworkReader(frameReader.ReadBytes(size));
                InvokeHandler(msgType, payload, channelId);
            }
        }

        public bool InvokeHandler(short msgType, NetworkReader reader, int channelId)
        {
            NetworkMessageDelegate handler;
            if (!handlers.TryGetValue(msgType, out handler))
            {
                Debug.LogError("Unknown message ID " + msgType + " connId:" + connectionId);
                return false;
            }
            NetworkMessage message = new NetworkMessage
            {
                msgType = msgType,
                conn = this,
                reader = reader,
                channelId = channelId
            };
            handler(message);
            return true;
        }

        internal void InvokeHandlerNoData(short msgType)
        {
            if (handlers.ContainsKey(msgType))
            {
                InvokeHandler(msgType, new NetworkReader(), 0);
            }
        }

        /// <summary>
        /// Closes this end; the other end gets MsgType.Disconnect on the next frame.
        /// </summary>
        public void Disconnect()
        {
            if (!connected)
            {
                return;
            }
            connected = false;
            isReady = false;
            NetworkConnection other = peer;
            peer = null;
            if (other != null)
            {
                LocalTransport.Enqueue(() => other.Dropped());
            }
        }

        internal void Dropped()
        {
            if (!connected)
            {
                return;
            }
            connected = false;
            isReady = false;
            peer = null;
            InvokeHandlerNoData(MsgType.Disconnect);
            OnDropped?.Invoke(this);
        }

        internal System.Action<NetworkConnection> OnDropped;

        public override string ToString()
        {
            return "connectionId: " + connectionId + " address: " + address + " isReady: " + isReady;
        }
    }
}
