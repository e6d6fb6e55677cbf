// Stand-in for the Photon Chat server: an in-process service that routes the requests of every ChatClient in this process.
using System.Collections.Generic;
using System.Linq;

namespace ExitGames.Client.Photon.Chat
{
    /// <summary>
    /// The chat server of the stand-in. It keeps the connected users, the channel subscribers and
    /// their history, the friend lists and the statuses, and queues each answer to the client it
    /// is for.
    /// </summary>
    internal static class ChatService
    {
        private const int HISTORY_LENGTH = 100;

        private static readonly object sync = new object();
        private static readonly Dictionary<string, ChatClient> users = new Dictionary<string, ChatClient>();
        private static readonly Dictionary<string, List<ChatClient>> subscribers = new Dictionary<string, List<ChatClient>>();
        private static readonly Dictionary<string, List<KeyValuePair<string, object>>> history =
            new Dictionary<string, List<KeyValuePair<string, object>>>();
        private static readonly Dictionary<ChatClient, HashSet<string>> friends = new Dictionary<ChatClient, HashSet<string>>();
        private static readonly Dictionary<string, int> statuses = new Dictionary<string, int>();

        /// <summary>
        /// Any app id and authentication values are accepted unchecked here, unlike the real Photon
        /// Chat server, which rejects an unknown app id and runs the configured custom
        /// authentication.
        /// </summary>
        public static void Connect(ChatClient client)
        {
            lock (sync)
            {
                ChatClient previous;
                if (users.TryGetValue(client.UserId, out previous) && previous != client)
                    Drop(previous);
                users[client.UserId] = client;
                friends[client] = new HashSet<string>();
                var session = client.Session;
                client.Enqueue(() => client.DeliverConnected(session));
                SetStatusLocked(client, ChatUserStatus.Online, null, true);
            }
        }

        public static void Disconnect(ChatClient client)
        {
            lock (sync)
            {
                Drop(client);
            }
        }

        public static void Subscribe(ChatClient client, string[] channels, int messagesFromHistory)
        {
            lock (sync)
            {
                var names = channels.ToArray();
                foreach (var name in names)
                {
                    List<ChatClient> list;
                    if (!subscribers.TryGetValue(name, out list))
                        subscribers[name] = list = new List<ChatClient>();
                    if (!list.Contains(client))
                        list.Add(client);
                }
                client.Enqueue(() => client.DeliverSubscribed(names));

                if (messagesFromHistory == 0)
                    return;
                foreach (var name in names)
                {
                    List<KeyValuePair<string, object>> past;
                    if (!history.TryGetValue(name, out past) || past.Count == 0)
                        continue;
                    var taken = messagesFromHistory < 0 ? past : past.Skip(System.Math.Max(0, past.Count - messagesFromHistory)).ToList();
                    var senders = taken.Select(p => p.Key).ToArray();
                    var messages = taken.Select(p => p.Value).ToArray();
                    var channelName = name;
                    client.Enqueue(() => client.DeliverMessages(channelName, senders, messages));
                }
            }
        }

        public static void Unsubscribe(ChatClient client, string[] channels)
        {
            lock (sync)
            {
                var names = channels.ToArray();
                foreach (var name in names)
                {
                    List<ChatClient> list;
                    if (subscribers.TryGetValue(name, out list))
                        list.Remove(client);
                }
                client.Enqueue(() => client.DeliverUnsubscribed(names));
            }
        }

        public static void Publish(ChatClient sender, string channelName, object message)
        {
            lock (sync)
            {
                List<KeyValuePair<string, object>> past;
                if (!history.TryGetValue(channelName, out past))
                    history[channelName] = past = new List<KeyValuePair<string, object>>();
                past.Add(new KeyValuePair<string, object>(sender.UserId, message));
                if (past.Count > HISTORY_LENGTH)
                    past.RemoveAt(0);

                List<ChatClient> list;
                if (!subscribers.TryGetValue(channelName, out list))
                    return;
                var senders = new[] { sender.UserId };
                var messages = new[] { message };
                foreach (var client in list)
                {
                    var receiver = client;
                    receiver.Enqueue(() => receiver.DeliverMessages(channelName, senders, messages));
                }
            }
        }

        public static void SendPrivate(ChatClient sender, string target, object message)
        {
            lock (sync)
            {
                var senderId = sender.UserId;
                sender.Enqueue(() => sender.DeliverPrivateMessage(senderId, target, message));
                ChatClient receiver;
                if (users.TryGetValue(target, out receiver) && receiver != sender)
                    receiver.Enqueue(() => receiver.DeliverPrivateMessage(senderId, target, message));
            }
        }

        public static void SetStatus(ChatClient client, int status, object message, bool skipMessage)
        {
            lock (sync)
            {
                SetStatusLocked(client, status, message, skipMessage);
            }
        }

        /// <summary>
        /// Adds the users to the client's friend list and answers with the status of each one that
        /// is online.
        /// </summary>
        public static void AddFriends(ChatClient client, string[] newFriends)
        {
            lock (sync)
            {
                HashSet<string> list;
                if (!friends.TryGetValue(client, out list))
                    return;
                foreach (var friend in newFriends)
                {
                    if (string.IsNullOrEmpty(friend) || !list.Add(friend))
                        continue;
                    int status;
                    if (users.ContainsKey(friend) && statuses.TryGetValue(friend, out status) &&
                        status != ChatUserStatus.Invisible)
                    {
                        var user = friend;
                        client.Enqueue(() => client.DeliverStatus(user, status, false, null));
                    }
                }
            }
        }

        private static void SetStatusLocked(ChatClient client, int status, object message, bool skipMessage)
        {
            var user = client.UserId;
            statuses[user] = status;
            // Friends see Invisible as Offline.
            var shown = status == ChatUserStatus.Invisible ? ChatUserStatus.Offline : status;
            foreach (var pair in friends)
            {
                if (pair.Key == client || !pair.Value.Contains(user))
                    continue;
                var receiver = pair.Key;
                receiver.Enqueue(() => receiver.DeliverStatus(user, shown, !skipMessage, skipMessage ? null : message));
            }
        }

        private static void Drop(ChatClient client)
        {
            if (!friends.ContainsKey(client))
                return;
            foreach (var list in subscribers.Values)
                list.Remove(client);
            SetStatusLocked(client, ChatUserStatus.Offline, null, true);
            friends.Remove(client);
            ChatClient current;
            if (client.UserId != null && users.TryGetValue(client.UserId, out current) && current == client)
            {
                users.Remove(client.UserId);
                statuses.Remove(client.UserId);
            }
            var session = client.Session;
            client.Enqueue(() => client.DeliverDisconnected(session));
        }
    }
}
