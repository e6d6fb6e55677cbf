/*
 * Network message type with no payload, used as the base for SellObjectEventMessage.
 */
using UnityEngine.Networking;

namespace Shared.Core
{
    public class ClientEventMessage : MessageBase
    {
    }
}
