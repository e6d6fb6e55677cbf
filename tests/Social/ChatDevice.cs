/*
 * Acts as a second chat client, connected under a given player id and optionally subscribed to
 * channels, which records every message it gets. Channel and private messages alike are flattened
 * to their parts joined with "|". Private messages from other senders are also kept unflattened,
 * so a test can send them again exactly as they came. Nothing arrives until the caller pumps
 * Client.Service().
 */
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Chat;

namespace Game.Tests.Social
{
    /// <summary>
    /// Another player's chat client, on another device: what it receives, and what it sends as that
    /// player's game would.
    /// </summary>
    internal class ChatDevice : IChatClientListener
    {
        public readonly ChatClient Client;
        public readonly List<string> Received = new List<string>();
        public readonly List<object> ReceivedPrivately = new List<object>();

        public ChatDevice(string playFabId, params string[] channels)
        {
            Client = new ChatClient(this);
            Client.Connect(ChatSettings.Instance.AppId, "1.0", new AuthenticationValues(playFabId));
            // Service sends the queued operations and dispatches callbacks, so it is called after
            // Connect and again after Subscribe.
            Client.Service();
            if (channels.Length > 0)
            {
                Client.Subscribe(channels, 0);
                Client.Service();
            }
        }

        public void OnPrivateMessage(string sender, object message, string channelName)
        {
            // Messages whose sender is this client's own user id stay out of ReceivedPrivately but
            // still go into Received.
            if (sender != Client.UserId)
            {
                ReceivedPrivately.Add(message);
            }
            Received.Add(Text(message));
        }

        public void OnGetMessages(string channelName, string[] senders, object[] messages)
        {
            Received.AddRange(messages.Select(Text));
        }

        private static string Text(object message)
        {
            // Each message must be an object array; a null part becomes an empty field, so {"hi",
            // null, 3} gives "hi||3".
            return string.Join("|", ((object[])message).Select(part => part?.ToString()));
        }

        public void DebugReturn(DebugLevel level, string message) { }
        public void OnDisconnected() { }
        public void OnConnected() { }
        public void OnChatStateChange(ChatState state) { }
        public void OnSubscribed(string[] channels, bool[] results) { }
        public void OnUnsubscribed(string[] channels) { }
        public void OnStatusUpdate(string user, int status, bool gotMessage, object message) { }
    }
}
