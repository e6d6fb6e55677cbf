/*
 * Decodes server event network messages into typed event objects and runs them.
 * HandleServerEventMessage reads the envelope and picks the event class from EventType. The
 * generic helper then creates that class, fills it from EventData and executes it against the
 * sending connection. Event types not listed in the switch are read and then dropped.
 */
using Shared.Core;
using Shared.Core.ServerEvents;
using UnityEngine.Networking;

namespace Core.ServerEvents
{
    public class ServerEventsController
    {
        public void HandleServerEventMessage(NetworkMessage networkMessage)
        {
            var serverEventMessage = networkMessage.ReadMessage<ServerEventMessage>();
            switch ((ServerEventsTypes) serverEventMessage.EventType)
            {
                case ServerEventsTypes.ServerStatusChanged:
                    HandleServerEventMessage<ServerStatusChangedEvent>(serverEventMessage, networkMessage.conn);
                    break;
                case ServerEventsTypes.MatchMakeQueueChanged:
                    // The executed event is returned so its playersCount can be copied into
                    // GroupNetCtrl.MatchmakingPlayersCount after Execute has run.
                    var e = HandleServerEventMessage<MatchmakingPlayersChangedEvent>(serverEventMessage, networkMessage.conn);
                    GroupNetCtrl.MatchmakingPlayersCount = e.playersCount;
                    break;
                case ServerEventsTypes.PlayerKicked:
                    HandleServerEventMessage<UserKickedEvent>(serverEventMessage, networkMessage.conn);
                    break;
                case ServerEventsTypes.TransferUsersModels:
                    HandleServerEventMessage<TransferUserModelsEvent>(serverEventMessage, networkMessage.conn);
                    break;
            }
        }

        private T HandleServerEventMessage<T>(ServerEventMessage serverEventMessage, NetworkConnection conn)
            where T : ServerEvent, new()
        {
            var serverEvent = new T();
            // Deserialize has to come before Execute so the event acts on the received data; the
            // new() constraint lets the helper create any listed event type.
            serverEvent.Deserialize(serverEventMessage.EventData);
            serverEvent.Execute(conn);
            return serverEvent;
        }
    }
}
