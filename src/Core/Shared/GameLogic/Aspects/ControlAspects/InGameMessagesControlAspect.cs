using Core.GameLogic.InGameMessages;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.Shared.GameLogic.Aspects.ControlAspects
{
    public class InGameMessagesControlAspect:BaseNetworkAspect, IInGameMessagesControlAspect
    { 
        /// <summary>
        /// Messages go to the server as bytes and are rebuilt there by InGameMessagesController.
        /// </summary>
        public void TransferMessageToServer(InGameMessage message)
        {
            CmdSendMessageToServer(message.Serialize());
        }

        /// <summary>
        /// A UNet command: called on the client and run on the server, so the body runs only on the
        /// server.
        /// </summary>
        [Command]
        private void CmdSendMessageToServer(byte[] bytes)
        {

            InGameMessagesController.Deserialize(bytes);
        }

        public override void Release()
        {
        }
    }
}
