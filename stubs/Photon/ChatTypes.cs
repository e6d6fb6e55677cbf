// Stand-in for Photon Chat (ExitGames.Client.Photon.Chat): states, statuses, authentication values, the listener and the channel.
using System.Collections.Generic;

namespace ExitGames.Client.Photon.Chat
{
    /// <summary>
    /// Connection state of a ChatClient.
    /// </summary>
    public enum ChatState
    {
        Uninitialized,
        ConnectedToNameServer,
        ConnectingToFrontEnd,
        ConnectedToFrontEnd,
        Disconnecting,
        Disconnected
    }

    /// <summary>
    /// Why a ChatClient was disconnected.
    /// </summary>
    public enum ChatDisconnectCause
    {
        None,
    }

    /// <summary>
    /// Online status values a user sets and friends receive.
    /// </summary>
    public static class ChatUserStatus
    {
        public const int Offline = 0;
        public const int Invisible = 1;
        public const int Online = 2;
        public const int Playing = 6;
    }

    /// <summary>
    /// Kind of authentication the server runs on connect.
    /// </summary>
    public enum CustomAuthenticationType : byte
    {
        Custom = 0,
        None = byte.MaxValue
    }

    /// <summary>
    /// User id and authentication parameters sent on connect.
    /// </summary>
    public class AuthenticationValues
    {
        public CustomAuthenticationType AuthType = CustomAuthenticationType.None;
        public string AuthGetParameters = string.Empty;
        public string UserId;

        public AuthenticationValues()
        {
        }

        public AuthenticationValues(string userId)
        {
            UserId = userId;
        }

        /// <summary>
        /// Appends key=value (escaped) to AuthGetParameters.
        /// </summary>
        public void AddAuthParameter(string key, string value)
        {
            var separator = string.IsNullOrEmpty(AuthGetParameters) ? "" : "&";
            AuthGetParameters = AuthGetParameters + separator + System.Uri.EscapeDataString(key) + "=" +
                                System.Uri.EscapeDataString(value ?? string.Empty);
        }
    }

    /// <summary>
    /// Callbacks of a ChatClient, delivered from its Service call.
    /// </summary>
    public interface IChatClientListener
    {
        void DebugReturn(DebugLevel level, string message);
        void OnDisconnected();
        void OnConnected();
        void OnChatStateChange(ChatState state);
        void OnGetMessages(string channelName, string[] senders, object[] messages);
        void OnPrivateMessage(string sender, object message, string channelName);
        void OnSubscribed(string[] channels, bool[] results);
        void OnUnsubscribed(string[] channels);
        void OnStatusUpdate(string user, int status, bool gotMessage, object message);
    }

    /// <summary>
    /// A channel as one client sees it: the messages received in it with their senders.
    /// </summary>
    public class ChatChannel
    {
        public readonly string Name;
        public readonly List<string> Senders = new List<string>();
        public readonly List<object> Messages = new List<object>();
        public int MessageLimit;

        public ChatChannel(string name)
        {
            Name = name;
        }

        public bool IsPrivate { get; protected internal set; }

        public int MessageCount
        {
            get { return Messages.Count; }
        }

        public void Add(string sender, object message)
        {
            Senders.Add(sender);
            Messages.Add(message);
            TruncateMessages();
        }

        public void Add(string[] senders, object[] messages)
        {
            Senders.AddRange(senders);
            Messages.AddRange(messages);
            TruncateMessages();
        }

        public void TruncateMessages()
        {
            if (MessageLimit <= 0 || Messages.Count <= MessageLimit)
                return;
            var excess = Messages.Count - MessageLimit;
            Senders.RemoveRange(0, excess);
            Messages.RemoveRange(0, excess);
        }
    }
}
