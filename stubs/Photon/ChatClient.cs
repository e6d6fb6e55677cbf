// Stand-in for Photon Chat (ExitGames.Client.Photon.Chat.ChatClient): a client of the in-process chat service.
using System;
using System.Collections.Generic;

namespace ExitGames.Client.Photon.Chat
{
    /// <summary>
    /// Chat client. Requests reach the in-process ChatService at once; the answers and the
    /// messages of other clients are queued and handed to the listener by Service().
    /// </summary>
    public class ChatClient
    {
        private readonly IChatClientListener listener;
        private readonly Queue<Action> inbox = new Queue<Action>();
        private int session;

        public readonly Dictionary<string, ChatChannel> PublicChannels = new Dictionary<string, ChatChannel>();
        public readonly Dictionary<string, ChatChannel> PrivateChannels = new Dictionary<string, ChatChannel>();

        /// <summary>
        /// The protocol is only stored and never used to open a connection, whereas the real Photon
        /// client uses it to choose its network transport.
        /// </summary>
        public ChatClient(IChatClientListener listener, ConnectionProtocol protocol = ConnectionProtocol.Udp)
        {
            this.listener = listener;
            TransportProtocol = protocol;
        }

        public ConnectionProtocol TransportProtocol { get; set; }

        public ChatState State { get; private set; }

        public ChatDisconnectCause DisconnectedCause { get; private set; }

        public AuthenticationValues AuthValues { get; set; }

        public string AppId { get; private set; }

        public string AppVersion { get; private set; }

        public int MessageLimit { get; set; }

        public string UserId
        {
            get { return AuthValues != null ? AuthValues.UserId : null; }
            private set
            {
                if (AuthValues == null)
                    AuthValues = new AuthenticationValues();
                AuthValues.UserId = value;
            }
        }

        public bool CanChat
        {
            get { return State == ChatState.ConnectedToFrontEnd; }
        }

        /// <summary>
        /// Starts connecting; OnConnected follows in a later Service call. A user without an id
        /// gets a new one, as the server gives.
        /// </summary>
        public bool Connect(string appId, string appVersion, AuthenticationValues authValues)
        {
            if (string.IsNullOrEmpty(appId) || State == ChatState.ConnectedToFrontEnd ||
                State == ChatState.ConnectingToFrontEnd)
                return false;

            AppId = appId;
            AppVersion = appVersion;
            if (authValues != null)
                AuthValues = authValues;
            if (string.IsNullOrEmpty(UserId))
                UserId = Guid.NewGuid().ToString();
            DisconnectedCause = ChatDisconnectCause.None;
            // The state goes straight to ConnectingToFrontEnd and the in-process service, so this
            // stub skips the name-server stage that the real client passes through first.
            State = ChatState.ConnectingToFrontEnd;
            session++;
            ChatService.Connect(this);
            return true;
        }

        /// <summary>
        /// Hands every queued callback to the listener. Call it regularly, like the real client.
        /// </summary>
        public void Service()
        {
            // This only drains callbacks that ChatService has queued; the real Service also sends
            // and receives network traffic.
            while (true)
            {
                Action next;
                lock (inbox)
                {
                    if (inbox.Count == 0)
                        return;
                    next = inbox.Dequeue();
                }
                next();
            }
        }

        public void Disconnect()
        {
            if (State == ChatState.Uninitialized || State == ChatState.Disconnected ||
                State == ChatState.Disconnecting)
                return;
            State = ChatState.Disconnecting;
            session++;
            ChatService.Disconnect(this);
        }

        public bool Subscribe(string[] channels, int messagesFromHistory)
        {
            if (!CanChat || channels == null || channels.Length == 0)
                return false;
            ChatService.Subscribe(this, channels, messagesFromHistory);
            return true;
        }

        public bool Unsubscribe(string[] channels)
        {
            if (!CanChat || channels == null || channels.Length == 0)
                return false;
            ChatService.Unsubscribe(this, channels);
            return true;
        }

        /// <summary>
        /// Sends a message to every client subscribed to the channel, this one included.
        /// </summary>
        public bool PublishMessage(string channelName, object message)
        {
            if (!CanChat || string.IsNullOrEmpty(channelName) || !PublicChannels.ContainsKey(channelName))
                return false;
            ChatService.Publish(this, channelName, message);
            return true;
        }

        /// <summary>
        /// Sends a message to one user; the sender gets a copy, as from the real server.
        /// </summary>
        public bool SendPrivateMessage(string target, object message)
        {
            if (!CanChat || string.IsNullOrEmpty(target))
                return false;
            ChatService.SendPrivate(this, target, message);
            return true;
        }

        public bool SetOnlineStatus(int status)
        {
            return SetOnlineStatus(status, null, true);
        }

        private bool SetOnlineStatus(int status, object message, bool skipMessage)
        {
            if (!CanChat)
                return false;
            ChatService.SetStatus(this, status, message, skipMessage);
            return true;
        }

        public bool AddFriends(string[] friends)
        {
            if (!CanChat || friends == null)
                return false;
            ChatService.AddFriends(this, friends);
            return true;
        }

        public bool TryGetChannel(string channelName, out ChatChannel channel)
        {
            if (PublicChannels.TryGetValue(channelName, out channel))
                return true;
            return PrivateChannels.TryGetValue(channelName, out channel);
        }

        public string GetPrivateChannelNameByUser(string userName)
        {
            return UserId + ":" + userName;
        }

        internal void Enqueue(Action callback)
        {
            lock (inbox)
                inbox.Enqueue(callback);
        }

        internal int Session
        {
            get { return session; }
        }

        internal void DeliverConnected(int forSession)
        {
            if (forSession != session || State != ChatState.ConnectingToFrontEnd)
                return;
            State = ChatState.ConnectedToFrontEnd;
            listener.OnChatStateChange(State);
            listener.OnConnected();
        }

        /// <summary>
        /// A disconnect that a newer Connect has overtaken still reaches the listener but leaves
        /// the state and channels of the new connection alone.
        /// </summary>
        internal void DeliverDisconnected(int forSession)
        {
            if (forSession == session)
            {
                State = ChatState.Disconnected;
                PublicChannels.Clear();
                PrivateChannels.Clear();
            }
            listener.OnChatStateChange(State);
            listener.OnDisconnected();
        }

        internal void DeliverSubscribed(string[] channels)
        {
            var results = new bool[channels.Length];
            for (var i = 0; i < channels.Length; i++)
            {
                if (!PublicChannels.ContainsKey(channels[i]))
                    PublicChannels[channels[i]] = new ChatChannel(channels[i]) { MessageLimit = MessageLimit };
                // This stub reports every channel as subscribed, while the real server can report
                // a failed subscription with false.
                results[i] = true;
            }
            listener.OnSubscribed(channels, results);
        }

        internal void DeliverUnsubscribed(string[] channels)
        {
            foreach (var channel in channels)
                PublicChannels.Remove(channel);
            listener.OnUnsubscribed(channels);
        }

        internal void DeliverMessages(string channelName, string[] senders, object[] messages)
        {
            ChatChannel channel;
            if (!PublicChannels.TryGetValue(channelName, out channel))
                return;
            channel.Add(senders, messages);
            listener.OnGetMessages(channelName, senders, messages);
        }

        internal void DeliverPrivateMessage(string sender, string target, object message)
        {
            var other = sender == UserId ? target : sender;
            var channelName = GetPrivateChannelNameByUser(other);
            ChatChannel channel;
            if (!PrivateChannels.TryGetValue(channelName, out channel))
            {
                channel = new ChatChannel(channelName) { IsPrivate = true, MessageLimit = MessageLimit };
                PrivateChannels[channelName] = channel;
            }
            channel.Add(sender, message);
            listener.OnPrivateMessage(sender, message, channelName);
        }

        internal void DeliverStatus(string user, int status, bool gotMessage, object message)
        {
            listener.OnStatusUpdate(user, status, gotMessage, message);
        }
    }
}
