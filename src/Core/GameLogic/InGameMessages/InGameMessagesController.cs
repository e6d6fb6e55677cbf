/*
 * Unity networking component that sends serialized in-game messages from the server to one client
 * or to all clients, and decodes them on arrival. A single live instance is kept in a static
 * field, and the static helpers do nothing while none exists. Received bytes go through
 * InGameMessage.Deserialize, which already runs the message's SelfLogic, and then to any callback
 * registered for that message type.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.GameLogic.InGameMessages
{
    public class InGameMessagesController : NetworkBehaviour
    {
        /// <summary>
        /// Keyed by message type. A type with no entry is still decoded and shown but reaches no
        /// callback.
        /// </summary>
        protected Dictionary<InGameMessage.MessageType, System.Action<InGameMessage>> CallBacks = new Dictionary<InGameMessage.MessageType, System.Action<InGameMessage>>();
        
        private static InGameMessagesController instance;

        public static void SendMessage(NetworkConnection targetConnection, InGameMessage message)
        {
            if(instance == null)
                return;
            
            instance.TargetSendMessage(targetConnection, message.Serialize());
        }

        public static void SendMessageToAll(InGameMessage message)
        {
            if(instance == null)
                return;
            
            instance.RpcSendMessage(message.Serialize());
        }

        public static void Deserialize(byte[] data)
        {
            if (instance != null) instance.DeserializeMessage(data);
        }

        [UsedImplicitly]
        private void Awake()
        {
            instance = this;
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            // The field is cleared only if it still points at this object, so destroying an older
            // instance does not drop a newer one that set itself in Awake.
            if (instance == this)
            {
                instance = null;
            }
        }

        
        /// <summary>
        /// Both RPCs use channel 1. The target form reaches only the given connection; the client
        /// form reaches every client.
        /// </summary>
        [TargetRpc(channel = 1)]
        protected void TargetSendMessage(NetworkConnection target, byte[] data)
        {
            DeserializeMessage(data);
        }
        
        [ClientRpc(channel = 1)]
        protected void RpcSendMessage(byte[] data)
        {
            DeserializeMessage(data);
        }

        protected void DeserializeMessage(byte[] data)
        {
            InGameMessage message = InGameMessage.Deserialize(data);
            if (CallBacks.ContainsKey(message.Type))
            {
                instance.CallBacks[message.Type]?.Invoke(message);
            }
        }

        #region Network

        protected static void InvokeRpcTargetSendMessage(NetworkBehaviour obj, NetworkReader reader)
        {
            // Runs only on an active client; anywhere else it logs an error and returns. The
            // payload is read as a length-prefixed byte array.
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC TargetSendMessage called on server.");
                return;
            }
            ((InGameMessagesController)obj).TargetSendMessage(ClientScene.readyConnection, reader.ReadBytesAndSize());
        }

        protected static void InvokeRpcRpcSendMessage(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcSendMessage called on server.");
                return;
            }
            ((InGameMessagesController)obj).RpcSendMessage(reader.ReadBytesAndSize());
        }

        static int kTargetRpcTargetSendMessage = 830772752;
        static int kRpcRpcSendMessage = -1194130358;
        /// <summary>
        /// Links each id above to its invoke handler for this type, so incoming calls carrying
        /// those ids reach the methods above.
        /// </summary>
        static InGameMessagesController()
        {
            NetworkBehaviour.RegisterRpcDelegate(typeof(InGameMessagesController), kTargetRpcTargetSendMessage, InvokeRpcTargetSendMessage);
            NetworkBehaviour.RegisterRpcDelegate(typeof(InGameMessagesController), kRpcRpcSendMessage, InvokeRpcRpcSendMessage);
            NetworkCRC.RegisterBehaviour("InGameMessagesController", 0);
        }

        #endregion Network
    }
}
