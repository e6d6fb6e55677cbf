/*
 * Sends an in-game message from client to server. The message is serialized to bytes and sent as a
 * UNet command, and the server passes those bytes to InGameMessagesController.Deserialize. The
 * Network region builds the command message by hand.
 */
using Core.GameLogic.InGameMessages;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.Shared.GameLogic.Aspects.ControlAspects
{
    public class InGameMessagesControlAspect:BaseNetworkAspect, IInGameMessagesControlAspect
    { 
        public void TransferMessageToServer(InGameMessage message)
        {
            CallCmdSendMessageToServer(message.Serialize());
        }

        [Command]
        private void CmdSendMessageToServer(byte[] bytes)
        {

            InGameMessagesController.Deserialize(bytes);
        }

        public override void Release()
        {
        }

        #region Network

        public void CallCmdSendMessageToServer(byte[] bytes)
        {
            // Only an active client may send. In any other case the call logs an error and sends
            // nothing.
            if (!NetworkClient.active)
            {
                Debug.LogError("Command function CmdSendMessageToServer called on server.");
                return;
            }

            NetworkWriter writer = new NetworkWriter();
            // A size placeholder followed by message type 5, which is UNet's command message id.
            writer.Write((short)0);
            writer.Write((short)5);
            // The command id and this object's netId tell the receiver which command to run and on
            // which object.
            writer.WritePackedUInt32((uint)kCmdCmdSendMessageToServer);
            writer.Write(GetComponent<NetworkIdentity>().netId);
            writer.WriteBytesFull(bytes);
            // Sent on channel 0.
            SendCommandInternal(writer, 0, "CmdSendMessageToServer");
        }

        /// <summary>
        /// Identifier written into each command message to select CmdSendMessageToServer.
        /// </summary>
        static int kCmdCmdSendMessageToServer = -61247272;
        static InGameMessagesControlAspect()
        {
            // Registers the class name with NetworkCRC for the network script check.
            NetworkCRC.RegisterBehaviour("InGameMessagesControlAspect", 0);
        }

        #endregion Network
    }
}
