/*
 * Wraps one Photon Chat client in a Unity component that keeps three chat channels (the region's
 * public channel, the match room channel and the group channel), private-message history and
 * friend online statuses. The nested ChatClientWraper owns the ChatClient and implements its
 * listener interface. It forwards each callback to the static _This instance set in Start, and
 * Update pumps the client every frame. Game-state changes set the online status and decide which
 * channels are joined. Failed subscriptions are retried, and a disconnect schedules a reconnect.
 * Messages travel as string arrays built by Message.ToFilteredArray and read back by the
 * Message(object) constructor.
 */
using System;
using System.Collections;
using System.Linq;
using ExitGames.Client.Photon.Chat;
using UnityEngine;
using System.Collections.Generic;
using static Core.Client;
using Core.LoadTestBots;
using SolleTia.BackEnd;
using PlayFab.Json;
using UI.UGUI;

public class PhotonChatCtrl : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start. Before that, the wrapper's forwarded callbacks are skipped, reconnection
    /// only logs an error, and AddFriend cannot queue its retry coroutine.
    /// </summary>
    protected static PhotonChatCtrl _This;

    private const int MAX_MESSAGES_COUNT = 50;
    private const int CHAT_HISTORY_LENGHT = 20;

    /// <summary>
    /// One shared wrapper for all static members. Its ChatClient only exists after Init, so
    /// chatClient reads null until Start has run.
    /// </summary>
    protected static ChatClientWraper _chatClientWraper = new ChatClientWraper();
    protected static PhotonChatChanel _publicChatChanel = new PhotonChatChanel();
    protected static PhotonChatChanel _roomChatChanel = new PhotonChatChanel();
    protected static PhotonChatChanel _groupChatChanel = new PhotonChatChanel();

    public static OnChange onChange;
    public static OnChange onFriendsChange;

    public static OnNewMessage onNewPrivateMessage;
    public static OnChange onEnterGroupChanel;

    protected static ChatClient chatClient
    {
        get { return PhotonChatCtrl._chatClientWraper.chatClient; }
    }

    /// <summary>
    /// Reports Uninitialized while no client exists, so callers need no separate null check.
    /// </summary>
    public static ExitGames.Client.Photon.Chat.ChatState state
    {
        get
        {
            return chatClient == null
                ? ExitGames.Client.Photon.Chat.ChatState.Uninitialized
                : chatClient.State;
        }
    }

    public static bool IsReady()
    {
        return state == ExitGames.Client.Photon.Chat.ChatState.ConnectedToFrontEnd;
    }

    //Public
    public static string GetChanelsDebug()
    {
        var result = string.Empty;
        if (PhotonChatCtrl.chatClient == null)
        {
            result += "NO CLIENT!";
            return result;
        }

        result += "\n can chat: " + PhotonChatCtrl.chatClient.CanChat;
        result += "\n can state: " + PhotonChatCtrl.chatClient.State;
        foreach (var publicChannel in PhotonChatCtrl.chatClient.PublicChannels)
            result += "\n " + publicChannel.Key + " :  : " + publicChannel.Value.MessageCount;

        return result;
    }

    /// <summary>
    /// Keyed by the other party's id as passed to SavePrivateMessage: the recipient for sent
    /// messages, the sender for received ones. Each value is a List&lt;Message&gt;.
    /// </summary>
    protected static Hashtable friendMessages = new Hashtable();
    /// <summary>
    /// Maps a sender to the user name from their first unread message. Later messages from the same
    /// sender do not overwrite it. Reset on LogOut.
    /// </summary>
    public static Hashtable unreadedMessagesFrom = new Hashtable();
    /// <summary>
    /// Holds a boxed int status per user, written only through NewUserStatus.
    /// </summary>
    protected static Hashtable friendsStatus = new Hashtable();

    /// <summary>
    /// Load-test bots never open a chat connection.
    /// </summary>
    public static void Connect()
    {
        if (LoadTestBotsHandler.IsLoadTestBot)
            return;
        _chatClientWraper.Connect();
    }

    /// <summary>
    /// Only the public channel is left and the private-message tables reset. friendsStatus is kept,
    /// and so are the room and group channel names.
    /// </summary>
    public static void LogOut()
    {
        _publicChatChanel.DisconnectFromChanel();
        if (chatClient != null)
            chatClient.Disconnect();
        friendMessages = new Hashtable();
        unreadedMessagesFrom = new Hashtable();
    }

    /// <summary>
    /// A listener exception is logged here instead of escaping into the chat callback that raised
    /// the change.
    /// </summary>
    protected static void ProcessChange()
    {
        try
        {
            if (onChange != null)
                onChange();
        }
        catch (Exception exception)
        {
            Debug.LogError(exception);
        }
    }

    /// <summary>
    /// Reached from GameState.onStateChanged and from OnConnected. It calls chatClient without a
    /// null check, so Init in Start must have run. In-game states leave the public channel and
    /// other states join it; the room channel is re-pointed at the current match room in both
    /// cases.
    /// </summary>
    private void OnGameStateChanged(GameState.State state)
    {
        if (state == GameState.State.InMenu)
            chatClient.SetOnlineStatus(ChatUserStatus.Online);
        else
            chatClient.SetOnlineStatus(ChatUserStatus.Playing);
        if (GameState.AnyIngameState())
            _publicChatChanel.DisconnectFromChanel();
        else
            ConnectToPublicChanel();
        ConnectToRoomChanel();
    }

    //Ctrl

    private void Start()
    {
        _This = this;
        _chatClientWraper.Init();
        // Both subscriptions are made once per Start on static events.
        GameState.onStateChanged += OnGameStateChanged;
        onNewPrivateMessage += FriendsPanel.OnFriendsListUpdateNotification;
    }

    private void OnDestroy()
    {
        _chatClientWraper.Disconnect();
    }

    private void Update()
    {
        // ChatClient.Service is what sends outgoing data and dispatches incoming callbacks, so
        // every listener callback in this class arrives from this frame update.
        _chatClientWraper.Service();
    }

    private void OnApplicationPause(bool pause)
    {
        // The disconnect fires the wrapper's OnDisconnected, which schedules a reconnect.
        if (pause && chatClient != null)
        {
            chatClient.Disconnect();
        }
    }

    //Public----------------------------------------------------------------

    public static PhotonChatChanel publicChatChanel
    {
        get { return _publicChatChanel; }
    }

    public void ConnectToPublicChanel()
    {
        // Assigning a different name leaves the previous channel first (see the setter).
        // ConnectChanel then subscribes only if not already in the channel.
        _publicChatChanel.chanelName = RegionSelection.GetRegionChatName();
        _publicChatChanel.ConnectChanel();
        if (GameState.AnyMenuState())
            PlayFabFriendsCtrl.UpdateFriendList(false);
    }

    //Hidden--------
    protected void DisconnectFromPublicChanel()
    {
        _publicChatChanel.DisconnectFromChanel();
    }

    //Public----------------------------------------------------------------

    public static PhotonChatChanel roomChatChanel
    {
        get { return _roomChatChanel; }
    }

    protected void ConnectToRoomChanel()
    {
        // Uses an empty name when there is no match room; ConnectChanel then does nothing, though
        // the setter still leaves any previous room channel. For example, room "ABC" gives channel
        // "R-ABC".
        var chanelName = Assets.Scripts.MatchGameRoom.MatchRoomController.Room == null
            ? string.Empty
            : "R-" + Assets.Scripts.MatchGameRoom.MatchRoomController.Room.Name;
        _roomChatChanel.chanelName = chanelName;
        _roomChatChanel.ConnectChanel();
    }

    //Hidden--------
    protected void DisconnectFromRoomChanel()
    {
        _roomChatChanel.DisconnectFromChanel();
    }

    //Static

    //Public----------------------------------------------------------------

    public static PhotonChatChanel groupChatChanel
    {
        get { return _groupChatChanel; }
    }

    public static void ConnectToGroupChanel()
    {
        // The setter handles leaving a previous group channel before subscribing.
        _groupChatChanel.chanelName = GroupNetCtrl.GroupName;
        Debug.Log("<ChatCtrl>: Connect to GROUP: " + _groupChatChanel.chanelName);
        _groupChatChanel.ConnectChanel();
    }

    public static void DisconnectFromGroupChanel()
    {
        _groupChatChanel.DisconnectFromChanel();
    }

    public static void SendPrivateMessage(string toUserPlayFabId, string message, Message.Type type = Message.Type.Text,
        string additionalInfo = "")
    {
        // Because of the constructor's parameter order, the text fills censoredMessage and
        // additionalInfo fills uncensoredMessage.
        var msg = new Message(PlayFabCtrl.UserName, PlayFabCtrl.PlayFabId, message, additionalInfo, type);
        chatClient.SendPrivateMessage(toUserPlayFabId, msg.ToFilteredArray());
        // Only Text and PersonalizedMessage go into local history, so control types such as
        // InviteToGroup are sent but not stored. Needs _This and a non-null chatClient.
        if (type == Message.Type.Text || type == Message.Type.PersonalizedMessage)
            _This.SavePrivateMessage(toUserPlayFabId, msg);
    }


    //Ctrl-----------------------------------------
    public void OnPrivateMessage(string sender, object message, string channelName)
    {
        // Drops echoes of the local user's own messages, matched by either name or id.
        if (sender == PlayFabCtrl.UserName || sender == PlayFabCtrl.PlayFabId)
            return;
        try
        {
            // Reading the payload throws if it is not enumerable or has fewer than four elements.
            // The catch below logs it and drops the message.
            var msg = new Message(message);
            Debug.Log("recieve private message = " + msg.uncensoredMessage + " " + msg.censoredMessage);
            if (msg.type == Message.Type.Text || msg.type == Message.Type.PersonalizedMessage)
            {
                SavePrivateMessage(sender, msg);
                if (!unreadedMessagesFrom.ContainsKey(sender))
                    unreadedMessagesFrom[sender] = msg.userName;
            }

            if (onNewPrivateMessage != null)
                onNewPrivateMessage(msg);
            // Any private message counts as proof that a known, offline friend is online.
            ForceSetOnlineFriendStatus(sender);
        }
        catch (Exception error)
        {
            Debug.LogError("invalid message!: " + sender + " " + message + " " + error);
        }
    }

    /// <summary>
    /// Returns the stored live list, so callers see later additions. An unknown id gets a fresh
    /// empty list that is not stored.
    /// </summary>
    public static List<Message> GetPrivateMessages(string friendPlayFabId)
    {
        if (friendMessages.ContainsKey(friendPlayFabId))
            return friendMessages[friendPlayFabId] as List<Message>;

        return new List<Message>();
    }


    /// <summary>
    /// Creates the per-user list on first use; unlike channel buffers, this history has no length
    /// cap.
    /// </summary>
    public void SavePrivateMessage(string userPlayFabId, Message msg)
    {
        List<Message> msgList;
        if (friendMessages.ContainsKey(userPlayFabId))
            msgList = friendMessages[userPlayFabId] as List<Message>;
        else
        {
            msgList = new List<Message>();
            friendMessages[userPlayFabId] = msgList;
        }
        msgList.Add(msg);
    }

    public static void AddFriend(string friendName)
    {
        AddFriend(new string[] { friendName });
    }

    public static void AddFriend(string[] friends)
    {
        if (friends == null)
            return;
        // When not connected, retries through a coroutine that polls once per second. Without an
        // instance the request is dropped.
        if (chatClient == null || chatClient.State != ChatState.ConnectedToFrontEnd)
        {
            if (_This != null)
                _This.StartCoroutine(_This.AddFriendCoroutine(friends));
            return;
        }
        chatClient.AddFriends(friends);
    }

    private IEnumerator AddFriendCoroutine(string[] friends)
    {
        while (chatClient == null || chatClient.State != ChatState.ConnectedToFrontEnd)
            yield return new WaitForSeconds(1);
        // Goes back through AddFriend so the connection state is checked again before AddFriends
        // is called.
        AddFriend(friends);
    }

    //Photon
    public void OnConnected()
    {
        ProcessChange();
        // Reapplying the current game state on every connect or reconnect restores the online
        // status and channel subscriptions.
        OnGameStateChanged(GameState.activeState);
    }

    public void OnDisconnected()
    {
        // While quitting, no change notification is raised.
        if (GameState.aplicatiIsonQuit)
            return;
        ProcessChange();
    }

    public void OnGetMessages(string channelName, string[] senders, object[] messages)
    {
        // Each channel whose current name matches receives the batch. Every sender then gets the
        // offline-to-online check.
        if (channelName == _publicChatChanel.chanelName)
            _publicChatChanel.DispatchNewMessages(senders, messages, channelName);
        if (channelName == _roomChatChanel.chanelName)
            _roomChatChanel.DispatchNewMessages(senders, messages, channelName);
        if (channelName == _groupChatChanel.chanelName)
            _groupChatChanel.DispatchNewMessages(senders, messages, channelName);

        for (int i = 0; i < senders.Length; i++)
            ForceSetOnlineFriendStatus(senders[i]);
    }

    /// <summary>
    /// A failed subscription is retried at once by reconnecting that channel; for the public
    /// channel, the name is first taken again from the region. A successful group subscription
    /// raises onEnterGroupChanel.
    /// </summary>
    public void OnSubscribed(string[] channels, bool[] results)
    {
        for (var i = 0; i < channels.Length; ++i)
            if (channels[i] == _publicChatChanel.chanelName)
            {
                if (!results[i])
                    ConnectToPublicChanel();
            }
            else if (channels[i] == _roomChatChanel.chanelName)
            {
                if (!results[i])
                    ConnectToRoomChanel();
            }
            else if (channels[i] == _groupChatChanel.chanelName)
            {
                if (!results[i])
                    ConnectToGroupChanel();
                else if (onEnterGroupChanel != null)
                    onEnterGroupChanel();
            }
    }

    public void OnStatusUpdate(string user, int status, bool gotMessage, object message)
    {
        // gotMessage and message are ignored; only the numeric status is kept.
        NewUserStatus(user, status);
    }

    private void ForceSetOnlineFriendStatus(string playFabId)
    {
        if (!friendsStatus.ContainsKey(playFabId))
            return;
        // Only a friend stored as Offline is forced to Online. A friend whose status was never
        // reported is left alone.
        if ((int) friendsStatus[playFabId] == ChatUserStatus.Offline)
            NewUserStatus(playFabId, ChatUserStatus.Online);
    }

    private void NewUserStatus(string user, int status)
    {
        // Listeners are notified on every write, even when the value is unchanged.
        friendsStatus[user] = status;
        if (onFriendsChange != null)
            onFriendsChange();
    }

    public static int GetFriendStatus(string playFabId)
    {
        if (friendsStatus.ContainsKey(playFabId))
            return (int) friendsStatus[playFabId];
        // Users never reported count as Offline.
        return ChatUserStatus.Offline;
    }


    //Photon

    private void OnJoinedRoom()
    {
        ConnectToRoomChanel();
    }

    private void OnLeftRoom()
    {
        DisconnectFromRoomChanel();
    }

    //Messages
    [Serializable]
    public struct Message
    {
        /// <summary>
        /// Wire order is [censoredMessage, userName, userPlayFabId, uncensoredMessage, type?]; all
        /// three constructors and ToFilteredArray use it.
        /// </summary>
        public Type type;
        public string userName;
        public string userPlayFabId;
        public string censoredMessage;
        public string uncensoredMessage;

        public Message(string userName, string userPlayFabId, string censoredMessage, string uncensoredMessage,
            Type type = Type.Text)
        {
            this.userName = userName;
            this.userPlayFabId = userPlayFabId;
            this.censoredMessage = censoredMessage;
            this.uncensoredMessage = uncensoredMessage;
            this.type = type;
        }

        public Message(string jsonString)
        {
            // The JSON form is a list in the same order. If the type element is not numeric,
            // TryParse leaves 0, so the message becomes Text.
            var s = JsonWrapper.DeserializeObject<List<string>>(jsonString);
            censoredMessage = s[0];
            userName = s[1];
            userPlayFabId = s[2];
            uncensoredMessage = s[3];
            if (s.Count > 4)
            {
                var typeInt = 0;
                int.TryParse(s[4], out typeInt);
                type = (Type) (typeInt);
            }
            else
                type = Type.Text;
        }

        public Message(object filteredObject)
        {
            // Each received element is converted with ToString. A missing or unparsable fifth
            // element gives type 0 (Text).
            var s = (filteredObject as IEnumerable).Cast<object>().Select(e => e.ToString()).ToArray();
            censoredMessage = s[0];
            userName = s[1];
            userPlayFabId = s[2];
            uncensoredMessage = s[3];
            int typeInt = 0;
            if (s.Length > 4)
                int.TryParse(s[4], out typeInt);
            type = (Type) (typeInt);
        }

        public object[] ToFilteredArray()
        {
            // Text messages omit the type, giving a four-element array. Other types append it as a
            // decimal string, e.g. InviteToGroup sends "3".
            if (type == Type.Text)
                return new object[] {censoredMessage, userName, userPlayFabId, uncensoredMessage};
            return new object[] {censoredMessage, userName, userPlayFabId, uncensoredMessage, ((int) type).ToString()};
        }

        /// <summary>
        /// These numbers travel on the wire, so peers must agree on them.
        /// </summary>
        public enum Type : int
        {
            Text = 0,
            Smile = 1,
            MinimapActionIcon = 2,
            InviteToGroup = 3,
            Group = 4,
            Spectators = 5,
            FriendUpdate = 6,
            PersonalizedMessage = 7,
            ReportMessage = 8,
            BnUpdate = 9,
        }
    }

    public class PhotonChatChanel
    {
        /// <summary>
        /// Null or empty means no channel; DisconnectFromChanel resets it to empty.
        /// </summary>
        protected string _chanelName;
        /// <summary>
        /// Local buffer of received messages, cleared when subscribing and when leaving.
        /// </summary>
        public List<Message> chanelMessages = new List<Message>();
        public OnNewMessage onNewMessage;

        public string chanelName
        {
            get { return _chanelName; }
            set
            {
                // An equal value returns early, so no resubscription happens.
                if (_chanelName == value)
                    return;

                // Membership is read before leaving, since leaving also empties the name. For
                // example, while in "EU", setting "US" leaves EU and joins US. When not in a
                // channel, the new name is only stored.
                var inChanel = InChanel();
                DisconnectFromChanel();
                _chanelName = value;
                if (inChanel)
                    ConnectChanel();
            }
        }

        /// <summary>
        /// Membership comes from the client's own channel table, not from local state.
        /// </summary>
        public bool InChanel()
        {
            if (string.IsNullOrEmpty(_chanelName))
                return false;
            if (chatClient != null)
            {
                ChatChannel chanel;
                chatClient.TryGetChannel(_chanelName, out chanel);
                return chanel != null;
            }
            return false;
        }

        public void ConnectChanel()
        {
            if (chatClient != null)
            {
                if (string.IsNullOrEmpty(_chanelName))
                    return;
                // The check keeps an existing subscription and its buffer untouched. Only the
                // region's public channel asks for CHAT_HISTORY_LENGHT (20) past messages; others
                // ask for 0.
                if (!InChanel())
                {
                    chanelMessages.Clear();
                    chatClient.Subscribe(new[] {_chanelName},
                        RegionSelection.GetRegionChatName().Equals(_chanelName) ? CHAT_HISTORY_LENGHT : 0);
                }
            }
        }

        public void DisconnectFromChanel()
        {
            if (InChanel())
                if (chatClient != null)
                    chatClient.Unsubscribe(new[] {_chanelName});
            // The buffer and name are cleared even when no subscription existed.
            chanelMessages.Clear();
            _chanelName = string.Empty;
        }

        public void DispatchNewMessages(string[] senders, object[] messages, string chanelName)
        {
            // senders and messages are parallel arrays indexed together.
            for (var i = 0; i < senders.Length; i++)
            {
                // Trimming runs before each add. With 51 stored, one is removed to reach 50 and
                // the add makes 51, so the buffer peaks at MAX_MESSAGES_COUNT + 1.
                while (chanelMessages.Count > MAX_MESSAGES_COUNT)
                    chanelMessages.RemoveAt(0);
                var msg = new Message(messages[i]);
                chanelMessages.Add(msg);
                if (onNewMessage != null)
                    onNewMessage(msg, chanelName);
            }
        }

        public void SendMessage(string message, Message.Type messageType = Message.Type.Text, string additionalInfo = "")
        {
            // Refuses when the client is missing, cannot chat, or has no channel name.
            if (chatClient == null || !chatClient.CanChat ||
                string.IsNullOrEmpty(_chanelName))
            {
                Debug.LogError("Can't send channel message! CanChat: " + PhotonChatCtrl.chatClient?.CanChat +
                               " chanelName: " + chanelName);
                return;
            }
            var msg = new Message(PlayFabCtrl.UserName, PlayFabCtrl.PlayFabId, message, additionalInfo, messageType);
            // Nothing is added to chanelMessages here; the buffer fills only through
            // DispatchNewMessages.
            chatClient.PublishMessage(_chanelName, msg.ToFilteredArray());
        }
    }


    protected class ChatClientWraper : IChatClientListener
    {
        public ChatClient chatClient;
        /// <summary>
        /// Holds at most one pending reconnect; a new request stops the old one first.
        /// </summary>
        protected Coroutine _reconnectionCoroutine;
        protected bool desiredConnection;

        public void Init()
        {
            if (chatClient == null)
            {
                // Created once and reused across every reconnect.
                chatClient = new ChatClient(this, ExitGames.Client.Photon.ConnectionProtocol.Udp);
            }
        }

        public void Connect()
        {
            Init();
            desiredConnection = true;

            // Each early return below schedules no retry. Connect does nothing while logged out or
            // without a token.
            if (chatClient.State == ChatState.ConnectedToNameServer)
                return;
            if (!PlayFabCtrl.IsLogged)
                return;

            if (string.IsNullOrEmpty(PlayFabCtrl.PhotonCustomAuthenticationToken))
                return;

            // Custom authentication sends the PlayFab id both as user id and as "username",
            // together with the token.
            var authValues = new AuthenticationValues(PlayFabCtrl.PlayFabId);
            authValues.AuthType = CustomAuthenticationType.Custom;
            authValues.AddAuthParameter("username", PlayFabCtrl.PlayFabId);
            authValues.AddAuthParameter("token", PlayFabCtrl.PhotonCustomAuthenticationToken);
            chatClient.AuthValues = authValues;
            // A refused connect attempt schedules another try through the reconnect coroutine.
            if (!chatClient.Connect(ChatSettings.Instance.AppId.Trim(),
                    PlayFabSessionController.PlayFabConnectionData.BuildVersion, authValues))
                StartReconnection();
        }

        public void Disconnect()
        {
            desiredConnection = false;
            if (chatClient != null)
                chatClient.Disconnect();
        }

        public void Service()
        {
            if (chatClient != null)
                chatClient.Service();
        }

        protected void StartReconnection()
        {
            // Coroutines need the MonoBehaviour, so reconnection cannot start before Start.
            if (_This == null)
            {
                Debug.LogError("Can't reconnect to chat while ChatClientWraper not inited!");
                return;
            }
            if (_reconnectionCoroutine != null)
                _This.StopCoroutine(_reconnectionCoroutine);
            _reconnectionCoroutine = _This.StartCoroutine(ReconnectCoroutinue());
        }

        private IEnumerator ReconnectCoroutinue()
        {
            // Waits via WaitForRealTime(1). The handle is cleared before Connect so that a failing
            // Connect can start a fresh coroutine.
            yield return _This.StartCoroutine(CoroutineUtilities.WaitForRealTime(1));
            _reconnectionCoroutine = null;
            if (LoadTestBotsHandler.IsLoadTestBot == false)
                Connect();
        }

        //Photon
        public void DebugReturn(ExitGames.Client.Photon.DebugLevel level, string message)
        {
            PlayFabErrorCtrl.AddDebugMessage("PHOTON CHAT DEBUG: " + message);
        }

        public void OnDisconnected()
        {
            if (_This == null)
                return;
            _This.OnDisconnected();
            // Runs after every disconnect, including LogOut and pause; Connect itself then stops
            // if the user is logged out or has no token.
            StartReconnection();
        }

        public void OnConnected()
        {
            if (_This != null)
                _This.OnConnected();
        }

        public void OnChatStateChange(ChatState state)
        {
        }

        public void OnPrivateMessage(string sender, object message, string channelName)
        {
            if (_This != null)
                _This.OnPrivateMessage(sender, message, channelName);
        }

        public void OnGetMessages(string channelName, string[] senders, object[] messages)
        {
            if (_This != null)
                _This.OnGetMessages(channelName, senders, messages);
        }

        public void OnSubscribed(string[] channels, bool[] results)
        {
            if (_This != null)
                _This.OnSubscribed(channels, results);
        }

        public void OnUnsubscribed(string[] channels)
        {
        }

        public void OnStatusUpdate(string user, int status, bool gotMessage, object message)
        {
            if (_This != null)
                _This.OnStatusUpdate(user, status, gotMessage, message);
        }
    }

    public delegate void OnChange();

    //new message
    public delegate void OnNewMessage(Message msg, string chanel = "");

    /// <summary>
    /// Holds text plus premium and legendary flags. In array form the flags become a JSON array of
    /// codes in a second element.
    /// </summary>
    public class PersonalizedMessage
    {
        protected const string CODE_PREMIUM = "P";
        protected const string CODE_LEGEND = "L";
        public bool premium;
        public bool legendary;
        public string text = string.Empty;

        public PersonalizedMessage()
        {
        }

        public PersonalizedMessage(string jsonString, string additionalInfoString)
        {
            try
            {
                text = jsonString;
                // Any parsing failure falls to the catch, which puts "###" in place of the text
                // and clears both flags.
                if (additionalInfoString != string.Empty)
                    SetCodes(JsonWrapper.DeserializeObject<string[]>(additionalInfoString));
            }
            catch
            {
                text = "###";
                premium = false;
                legendary = false;
            }
        }

        protected string[] GetCodes()
        {
            // Returns null when no flag is set, which ToFilteredArray turns into a one-element
            // array.
            if (!premium && !legendary)
                return null;
            var myCodes = new List<string>();
            if (premium)
                myCodes.Add(CODE_PREMIUM);
            if (legendary)
                myCodes.Add(CODE_LEGEND);
            return myCodes.ToArray();
        }

        protected void SetCodes(string[] codes)
        {
            if (codes == null)
                return;
            // Unknown codes are ignored and repeated codes are harmless.
            foreach (var code in codes)
                switch (code)
                {
                    case CODE_PREMIUM:
                        premium = true;
                        break;
                    case CODE_LEGEND:
                        legendary = true;
                        break;
                }
        }

        public string[] ToFilteredArray()
        {
            var codes = GetCodes();
            // For example, premium plus legendary gives [text, JSON of ["P","L"]], while no flags
            // gives [text].
            var fullSize = codes != null && codes.Length > 0 ? 2 : 1;
            var result = new string[fullSize];
            result[0] = text;
            if (fullSize > 1)
                result[1] = JsonWrapper.SerializeObject(codes);
            return result;
        }
    }
}
