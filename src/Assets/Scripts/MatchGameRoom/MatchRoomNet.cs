/*
 * Runs a party of players who queue together. It sends and receives commands as flat JSON
 * dictionaries over Photon Chat, each with a "code" key. Commands aimed at one player go as
 * private messages, and the owner's broadcasts go on a room channel named after the owner's
 * PlayFab id. The member list, statuses, teams, ranks and levels live in PlayFab shared group
 * data, which is changed through cloud script calls. Members send their equipment privately to the
 * owner, and the owner rebroadcasts the whole roster. Most failed server calls fall back to
 * CreateGroup, and a timed check after changes removes members who went offline.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core.Shared.GameLogic.SessionFinisher;
using Photon;
using SolleTia.BackEnd;
using SolleTia.Matching;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using UI.UGUI;
using UnityEngine;
using Debug = Core.Debug;


namespace Assets.Scripts.MatchGameRoom
{
    /// <summary>
    /// This is a network class for a temporary group chat of several players.
    /// </summary>
    public class MatchRoomNet : MonoBehaviour
    {
        /// <summary>
        ///  This event is called when a player is entered in the group.
        /// </summary>
        public static event Action OnPlayerEnterInGroup;
        /// <summary>
        ///  This event is called when a player is leaved from the group.
        /// </summary>
        public static event Action OnPlayerLeaveGroup;
        /// <summary>
        /// This event is called when the owner of the group kicked any player of the group.
        /// </summary>
        public static event Action<string> OnKickPlayerFromGroup;

        /// <summary>
        /// Callback onChanged, kick, entered, leaved
        /// </summary>
        public static event Action OnGroupStateChanged;

        
        /// <summary>
        /// Routes the parameterless enter and leave events into OnGroupStateChanged, so listeners
        /// need only one subscription.
        /// </summary>
        private static void OnGroupStateChangedHandler()
        {
            OnGroupStateChanged?.Invoke();
        }

        /// <summary>
        /// This overload exists only so it can be subscribed to the string-typed kick event. It
        /// ignores the id and raises the same combined event.
        /// </summary>
        private static void OnGroupStateChangedHandler(string playFabId)
        {
            OnGroupStateChanged?.Invoke();
        }

        /// <summary>
        /// Key in the player's read-only data that holds the last group id, which ReEnterGroup uses
        /// to rejoin that group.
        /// </summary>
        private const string GROUP_READONLY_DATA_NAME = "lastGroupId";
        /// <summary>
        /// Keys in the shared group data that GetGroupInfo reads. The members and membersStatus
        /// arrays are index-aligned: entry i of each belongs to the same player.
        /// </summary>
        private const string MEMBERS_DATA_KEY = "members";
        private const string MEMBERS_STATUS_DATA_KEY = "membersStatus";
        private const string TEAM_IDS_DATA_KEY = "teamIds";
        private const string PLAYERS_RANKS_DATA_KEY = "ranks";
        /// <summary>
        /// Also used as the message key for levels in PU broadcasts, on both the sending and
        /// receiving side, where the other arrays use literal keys.
        /// </summary>
        private const string PLAYERS_LEVELS_DATA_KEY = "playersLevels";
        /// <summary>
        /// Countdown before the disconnected-member check. It is consumed in 0.1 s steps, so 5
        /// seconds is about 50 steps.
        /// </summary>
        private const float WAITING_GROUP_MEMBERS_SECONDS = 5f;

        /// <summary>
        /// Represents a code for COMMAND on send the sent invitation to join the group. 
        /// </summary>
        protected const string CODE_INVITE = "I";
        /// <summary>
        /// Represents a code for COMMAND on cancel the sent invitation to join the group.
        /// </summary>
        protected const string CODE_CANCEL_INVITE = "CI";
        /// <summary>
        /// Represents a code for COMMAND on denial the sent invitation to join the group.
        /// </summary>
        protected const string CODE_DENIAL_INVITE = "DI";
        /// <summary>
        /// Represents a code for COMMAND on accept the received invitation to join the group.
        /// </summary>
        protected const string CODE_ACCEPT_INVITE = "AI";
        /// <summary>
        /// Represents a code for COMMAND on kick the player from the group.
        /// </summary>
        protected const string CODE_KICK = "CK";
        /// <summary>
        /// Represents a code for COMMAND on leave player the group. 
        /// </summary>
        protected const string CODE_LEAVE = "LV";
        /// <summary>
        /// Represents a code for COMMAND on request clients to get group info.
        /// </summary>
        protected const string CODE_GROUP_INFO_ACCES = "GA";
        /// <summary>
        /// Represents a code for COMMAND on request clients to send group info.
        /// </summary>
        protected const string CODE_GROUP_INFO_RESPONSE = "GR";
        /// <summary>
        /// Represents a code for COMMAND on request clients to get player group equipment.
        /// </summary>
        protected const string CODE_GROUP_PLAYER_EQUIPMENT = "PE";
        /// <summary>
        /// Represents a code for COMMAND on send other players. This player update group info.
        /// </summary>
        protected const string CODE_GROUP_PLAYERS_UPDATE = "PU";
        /// <summary>
        /// Represents a code for COMMAND on request owner of the group to get all players updated equipment. 
        /// </summary>
        protected const string CODE_GROUP_REQUIRE_EQUIPMENT = "RE";
        /// <summary>
        /// Represents a code for COMMAND on recieve group member status (ready/not ready/ selecting spawn/busy).
        /// </summary>
        protected const string CODE_GROUP_STATUS = "GS";
        /// <summary>
        /// Represents a code for COMMAND on ask to access a specified server in the group.
        /// </summary>
        protected const string CODE_ENTER_SERVER = "ES";
        /// <summary>
        /// Represents a code for COMMAND on change matchmaking status (if owner start/stop searching)
        /// </summary>
        protected const string CODE_MATCHMAKING_STATUS_CHANGED = "MS";

        /// <summary>
        /// Remaining seconds of the one shared countdown. WaitForMembersInRoomCoroutine resets and
        /// decrements it.
        /// </summary>
        private static float groupWaitingTime;
        /// <summary>
        /// Handle of the running countdown, so starting a new one can stop the previous one and
        /// only one is ever running.
        /// </summary>
        private static Coroutine waitForMembersCoroutine;

        /// <summary>
        /// This property represents an instance of MatchRoomNet. Using it allows access to this object from other classes.
        /// </summary>
        public static MatchRoomNet Instance { get; private set; }

        /// <summary>
        /// Subscribes to chat, login, equipment and friend events. OnDestroy removes exactly this
        /// set again.
        /// </summary>
        private void Awake()
        {
            // The static methods that start coroutines (GetGroupInfo, StartWaitForRoomMembers,
            // UpdateEquipmentRequest) go through Instance, so they depend on this having run.
            Instance = this;

            // Private messages carry commands aimed at one player, and OnNewGroupMessage handles
            // the owner's broadcasts on the room channel.
            PhotonChatCtrl.onNewPrivateMessage += OnNewPrivateMessage;
            // Rejoins or rebuilds the group each time basic PlayFab data finishes loading.
            PlayFabCtrl.onLoadBasic += ReEnterGroup;
            PlayFabEquipmentCtrl.onUpdateEquipment += SendUpdateEquipment;
            // roomChatChanel is dereferenced directly here and again in OnDestroy.
            PhotonChatCtrl.roomChatChanel.onNewMessage += OnNewGroupMessage;
            PlayFabLoginCtrl.onLogOut += MatchRoomController.DestroyRoom;
            PhotonChatCtrl.onFriendsChange += OnFriendsChange;

            // After these three lines, entering, leaving and kicking all raise
            // OnGroupStateChanged.
            OnPlayerEnterInGroup += OnGroupStateChangedHandler;
            OnPlayerLeaveGroup += OnGroupStateChangedHandler;
            OnKickPlayerFromGroup += OnGroupStateChangedHandler;
        }
        

        /// <summary>
        /// Runs when friend presence changes. Both checks run before either result is looked at,
        /// and each has side effects of its own: LeaveGroup, kicks, or a roster rebuild and
        /// broadcast.
        /// </summary>
        private void OnFriendsChange()
        {
            bool isMasterDisconnected = CheckIfMasterDisconnected();
            bool isPlayerDisconnected = CheckIfPlayerDisconnected();

            // A member whose owner went offline aborts matchmaking, unless a game is loading or
            // running.
            if (isMasterDisconnected)
            {
                // Aborting here would interrupt a match that is already starting, so the logic is
                // skipped and only logged.
                if (GameState.AnyIngameState() || GameState.activeState == GameState.State.LoadingScene)
                {
                    Debug.LogError("Trying to abort matchmaking, when we load game. Skip logic of aborting match.");
                    return; 
                }
                MatchButtonController.Instance.OnAbortMatch();
                return;
            }

            // Only the owner reaches this branch with a true result, because
            // CheckIfPlayerDisconnected returns false for members.
            if (isPlayerDisconnected && MatchRoomController.IsMasterOfRoom)
            {
                if (GameState.AnyIngameState() || GameState.activeState == GameState.State.LoadingScene)
                {
                    Debug.LogError("Member of party trying to leave it, when we load game. Skip logic of aborting match.");
                    return;
                }
                MatchButtonController.Instance.OnAbortMatch();
                return;
            }
        }

        /// <summary>
        /// Returns true only for a non-owner member whose owner is missing from the local roster or
        /// offline. In that case it has already called LeaveGroup.
        /// </summary>
        private bool CheckIfMasterDisconnected()
        {
            if (MatchRoomController.Room == null)
                return false;
            // The owner never treats itself as having a disconnected owner.
            if (!MatchRoomController.IsInGroup || MatchRoomController.IsMasterOfRoom)
                return false;  //not in group

            // A null result from GetPlayer counts the same as an offline owner.
            var owner = MatchRoomController.GetPlayer(MatchRoomController.Room.OwnerPlayFabId);
            if (owner == null || !owner.IsOnline)
            {
                //Owner is disconnected
                LeaveGroup();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only the owner does any work here. It kicks each other member that is offline or not
        /// fully loaded, then either recreates a solo group or rebroadcasts the roster.
        /// </summary>
        private bool CheckIfPlayerDisconnected()
        {
            if (MatchRoomController.Room == null || !MatchRoomController.IsInGroup)
                return false;
            //not in group

            var isDisconnectedPlayer = false;

            if (MatchRoomController.IsMasterOfRoom)
            {
                foreach (var member in MatchRoomController.Room.Players)
                {
                    // Skips the owner's own entry.
                    if (member.PlayFabId == PlayFabCtrl.PlayFabId)
                        continue;

                    // Either flag being false kicks the member, so a member that has not finished
                    // loading when the countdown ends is kicked too.
                    if (!member.IsFullyLoaded || !member.IsOnline ) 
                    {
                        Debug.Log("Kick player from party: Name " + member.Name);
                        // KickPlayer sends the kick message and then asks the server to remove the
                        // member.
                        KickPlayer(member.PlayFabId);
                        isDisconnectedPlayer = true;
                    }
                }
                // With one player or fewer counted, CreateGroup starts a fresh group; otherwise
                // the roster is broadcast with a PU message.
                if(MatchRoomController.Room.Players.Count <= 1)
                {
                    CreateGroup();   
                }
                else
                {
                    SendGroupInfo();
                }
            }

            // For a non-owner this is always false.
            return isDisconnectedPlayer;
        }

        /// <summary>
        /// Removes the same handlers Awake added, so the static events stop calling into a
        /// destroyed object. Instance itself is not cleared.
        /// </summary>
        private void OnDestroy()
        {
            PhotonChatCtrl.onNewPrivateMessage -= OnNewPrivateMessage;
            PlayFabCtrl.onLoadBasic -= ReEnterGroup;
            PlayFabEquipmentCtrl.onUpdateEquipment -= SendUpdateEquipment;
            PhotonChatCtrl.roomChatChanel.onNewMessage -= OnNewGroupMessage;
            PlayFabLoginCtrl.onLogOut -= MatchRoomController.DestroyRoom;
            PhotonChatCtrl.onFriendsChange -= OnFriendsChange;

            OnPlayerEnterInGroup -= OnGroupStateChangedHandler;
            OnPlayerLeaveGroup -= OnGroupStateChangedHandler;
            OnKickPlayerFromGroup -= OnGroupStateChangedHandler;
        }
        
        /// <summary>
        /// Check private messages that we receive.
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="chanel"></param>
        protected void OnNewPrivateMessage(PhotonChatCtrl.Message msg, string chanel = "")
        {
            // Only messages of type Group are treated as party commands; every other private
            // message is ignored.
            if (msg.type != PhotonChatCtrl.Message.Type.Group)
                return;

            // Each value is a string; handlers int.Parse or bool.Parse the numeric and boolean
            // fields themselves.
            var dict = PlayFab.Json.JsonWrapper.DeserializeObject<Dictionary<string, string>>(msg.uncensoredMessage);
            if (dict == null || !dict.ContainsKey("code"))
            {
                Debug.LogErrorPlayFab("Can't deserialize invite message: " + msg.uncensoredMessage);
                return;
            }

            // A missing key or a bad number in any handler ends up in this catch and is logged,
            // not passed back to the chat callback.
            try
            {
                // Codes not listed in this switch are ignored.
                switch (dict["code"])
                {
                    case CODE_INVITE: { HandleInvitePlayer(dict); break; }
                    case CODE_DENIAL_INVITE: { HandleDenialInvite(dict); break; }
                    case CODE_CANCEL_INVITE: { HandleCancelInvite(dict); break; }
                    case CODE_KICK: { HandleKick(dict); break; }
                    case CODE_GROUP_PLAYER_EQUIPMENT: { HandlePlayerEquipment(dict); break; }
                    // RE from the owner: the member replies with its equipment and then reloads
                    // the roster from shared group data.
                    case CODE_GROUP_REQUIRE_EQUIPMENT: { SendEquipmentToGroupOwner(); GetGroupInfo(MatchRoomController.Room.Name); break; }
                    case CODE_GROUP_STATUS: { HandleChangeGroupMemberStatus(dict); break; }
                    // LV is sent to the owner by a leaving member. The owner reloads the roster
                    // from shared group data instead of removing anyone locally.
                    case CODE_LEAVE: { GetGroupInfo(MatchRoomController.Room.Name); break; }
                }
            }
            catch (Exception e) { Debug.LogErrorPlayFab("GroupInv Handle error: " + e); }
        }

        /// <summary>
        /// Check group messages that we receive.
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="chanel"></param>
        protected void OnNewGroupMessage(PhotonChatCtrl.Message msg, string chanel = "")
        {
            // Channel broadcasts are parsed the same way. The handlers below drop messages that
            // carry this player's own id.
            if (msg.type != PhotonChatCtrl.Message.Type.Group)
                return;

            var dict = PlayFab.Json.JsonWrapper.DeserializeObject<Dictionary<string, string>>(msg.uncensoredMessage);
            if (dict == null || !dict.ContainsKey("code"))
            {
                Debug.LogErrorPlayFab("Can't deserialize invite message: " + msg.uncensoredMessage);
                return;
            }
            try
            {
                switch (dict["code"])
                {
                    case CODE_GROUP_PLAYERS_UPDATE: { HandleUpdatePlayersEquipment(dict); break; }
                    case CODE_ENTER_SERVER: { HandleEnterServerRequest(dict); break; }
                    case CODE_MATCHMAKING_STATUS_CHANGED: { HandlerStartMatchMakingMessage(dict); break; }
                }
            }
            catch { }
        }

        /// <summary>
        /// Ignores an invite whose sender name matches this player's own user name. Otherwise it
        /// shows the invitation with the sender's name, id and team.
        /// </summary>
        private void HandleInvitePlayer(Dictionary<string, string> dict)
        {
            if (dict["from"] == PlayFabCtrl.UserName)
                return;
            // A missing or non-numeric teamId throws, which OnNewPrivateMessage logs.
            InvitationsPanel.ShowInvitation(dict["from"], dict["fromID"], int.Parse(dict["teamId"]));
        }

        /// <summary>
        /// The invitee declined, so it is no longer tracked as expected.
        /// </summary>
        private static void HandleDenialInvite(Dictionary<string, string> dict)
        {
            MatchRoomController.Room.RemoveExpectedPlayer(dict["fromID"]);
        }

        /// <summary>
        /// The pending invitation is found by the sender's name together with the groupName field
        /// of the message.
        /// </summary>
        private static void HandleCancelInvite(Dictionary<string, string> dict)
        {
            InvitationsPanel.RemoveInvitation(dict["from"], dict["groupName"]);
        }

        /// <summary>
        /// On recieve kick from the group. Another player kick this player. 
        /// </summary>
        /// <param name="dict">Dictionary with information about kicking.</param>
        protected void HandleKick(Dictionary<string, string> dict)
        {
            //if we recieve message that we are leaving from group when we already in different group - skip this.
            if (dict.ContainsKey("fromID") 
                && dict["fromID"] == PlayFabCtrl.PlayFabId 
                && dict["fromID"] != MatchRoomController.Room.OwnerPlayFabId)
                return;

            // Every kick that passes the guard above clears pending invitations and resets the
            // invitation-progress state.
            InvitationsPanel.DismissAllInvites();
            MatchButtonController.SetInvitationProgressStatus(false);

            // Only a kick whose fromID equals the current owner makes this player start a fresh
            // solo group; kicks from anyone else only clear invitations.
            if (dict.ContainsKey("fromID") && MatchRoomController.Room.OwnerPlayFabId == dict["fromID"])
                CreateGroup();
        }

        /// <summary>
        /// On recieve player equipment update from owner of the group.
        /// </summary>
        /// <param name="dict">Dictionary with information about sended player`s equipment</param>
        protected void HandlePlayerEquipment(Dictionary<string, string> dict)
        {
            // Equipment from a player not on the roster is dropped.
            if (MatchRoomController.GetPlayer(dict["fromID"]) == null)
                return;

            // The sender cleared the guns array before serializing, so only the single specific
            // gun, sent separately, is restored onto the equipment.
            var jsonObj = PlayFab.Json.JsonWrapper.DeserializeObject<JsonObject>(dict["equipment"]);
            var itemEquipment = new Equipment(jsonObj, true);
            UpdateSpecificGun(itemEquipment, dict["specificGun"]);
           
            // The numeric fields were serialized from ints as plain digit strings, so int.Parse
            // reads them back; for example a status of 2 travels as "2".
            MatchRoomController.Room.PushPlayer(dict["fromID"], 
                dict["from"], 
                itemEquipment,
                int.Parse(dict["readyStatus"]),
                int.Parse(dict["teamId"]),
                int.Parse(dict["rank"]),
                int.Parse(dict["level"])
                );
            UpdateGroupInfoAndGraphic();
            // After each member's update the owner rebroadcasts the full roster, so every member
            // sees the same state.
            SendGroupInfo();
            // Raised directly, since none of the enter, leave or kick events applies here.
            OnGroupStateChanged?.Invoke();
        }

        /// <summary>
        /// On recieve group update from group`s owner
        /// </summary>
        /// <param name="dict">Dictionary with information about group awerage</param>
        protected void HandleUpdatePlayersEquipment(Dictionary<string, string> dict)
        {
            // Accepted only from the current owner, and the owner ignores its own broadcast.
            if (MatchRoomController.Room.OwnerPlayFabId != dict["fromID"] 
                || dict["fromID"] == PlayFabCtrl.PlayFabId)
                return;

            // All eight arrays are index-aligned with playersIds. If any array is shorter, the
            // loop below throws, and OnNewGroupMessage discards that exception.
            var playersIds = PlayFab.Json.JsonWrapper.DeserializeObject<string[]>(dict["playersIds"]);
            var names = PlayFab.Json.JsonWrapper.DeserializeObject<string[]>(dict["names"]);
            var playersEquipments = PlayFab.Json.JsonWrapper.DeserializeObject<string[]>(dict["playersEquipments"]);
            var playersStatuses = PlayFab.Json.JsonWrapper.DeserializeObject<int[]>(dict["playersStatuses"]);
            var playersTeams = PlayFab.Json.JsonWrapper.DeserializeObject<int[]>(dict["playersTeams"]);
            var specificGuns = PlayFab.Json.JsonWrapper.DeserializeObject<string[]>(dict["specificGuns"]);
            var playersRanks =PlayFab.Json.JsonWrapper.DeserializeObject<int[]>(dict["playersRanks"]);
            var playersLevels = PlayFab.Json.JsonWrapper.DeserializeObject<int[]>(dict[PLAYERS_LEVELS_DATA_KEY]);

            // Members missing from this broadcast are removed before the listed ones are pushed.
            MatchRoomController.RemoveUnnecessaryMembers(playersIds);

            // For example, ids [A, B] with statuses [1, 0] push A with status 1 and B with status
            // 0, each with its own equipment and specific gun.
            for (var i = 0; i < playersIds.Length; i++)
            {
                var jsonObj = PlayFab.Json.JsonWrapper.DeserializeObject<JsonObject>(playersEquipments[i]);
                var itemEquipment = new Equipment(jsonObj, true);
                UpdateSpecificGun(itemEquipment, specificGuns[i]);
                MatchRoomController.Room.PushPlayer(playersIds[i], names[i], itemEquipment, playersStatuses[i], playersTeams[i], playersRanks[i], playersLevels[i]);
            }
            UpdateGroupInfoAndGraphic();
        }

        /// <summary>
        /// On receive group member status from group`s owner. Return in first core. Stops MatchMaking
        /// </summary>
        /// <param name="dict">Dictionary with information about status of the player.</param>
        protected void HandleChangeGroupMemberStatus(Dictionary<string, string> dict)
        {
            // In GS messages "from" carries the sender's PlayFab id, as ChangeMemberStatus sets
            // it; in invite messages it carries the user name.
            var memberId = dict["from"];
            // Applies only to roster members. The change goes through the cloud script, and the
            // roster is broadcast once the script reports success.
            if (MatchRoomController.GetPlayer(memberId) != null)
                ChangeGroupUserStatus(memberId, int.Parse(dict["status"]));
        }

        /// <summary>
        /// On receive askings to join into specified lobby on Photon server.
        /// </summary>
        /// <param name="dict"></param>
        protected void HandleEnterServerRequest(Dictionary<string, string> dict)
        {
            // Only the owner can send members into a lobby, and the owner ignores its own request.
            if(MatchRoomController.Room.OwnerPlayFabId != dict["from"] 
                || dict["from"] == PlayFabCtrl.PlayFabId)
                return;
            
            Debug.LogErrorPlayFab("Master ask me to join into " + dict["lobbyId"] + " room");
            // SendEnterServer sends both enum values as their int values, so they are cast
            // straight back.
            var ownerTeam = (Core.Team)int.Parse(dict["ownerTeam"]); 
            var matchType = (Core.Matchmaking.MatchType)int.Parse(dict["matchType"]);
            Core.Client.MatchmakingController.PartyMembersConnectByLobbyId(matchType, dict["lobbyId"], dict["ownerPlayfabId"], ownerTeam);
        }

        /// <summary>
        /// On receive command for matchmaking start
        /// </summary>
        /// <param name="dict"></param>
        protected void HandlerStartMatchMakingMessage(Dictionary<string, string> dict)
        {
            // Players outside a group ignore matchmaking broadcasts.
            if(!MatchRoomController.IsInGroup)
                return;

            // The sender receives nothing from its own broadcast here.
            if (dict["from"] == PlayFabCtrl.PlayFabId) // Disable processing sended data
                return;

            if (!dict.ContainsKey("status"))
            {
                Debug.LogError("Not receive group matchmaking status");
                return;
            }

            // An unknown sender is only logged. Processing goes on, and the log line then prints
            // an empty name through the null-conditional.
            var fromPlayer = MatchRoomController.GetPlayer(dict["from"]);
            if (fromPlayer == null)
            {
                Debug.LogError("Player who send message is null!");
            }
            
            // The value was written with bool.ToString, so "True" and "False" parse back.
            var status = bool.Parse(dict["status"]);
            // Every receiving group member shows or hides the connection window to match.
            MatchButtonController.ShowConnectionWindow(status);
            Debug.LogMatchMaking($"Player {fromPlayer?.Name} {(status ? "start" : "stop")} matchmaking!");

            // Only the owner reacts to a member's stop message, by aborting its own matchmaking
            // and disconnecting from the server.
            if (!status && MatchRoomController.IsMasterOfRoom)
            {
                if (GameState.AnyIngameState() || GameState.activeState == GameState.State.LoadingScene) //You cant do this while you in game!
                {
                    Debug.LogError("Trying leave game in party, when player is already in game. Bad idea. Continue to playing.");
                    return;
                }
                Core.Client.MatchmakingController.AbortMatchmaking(null, true);
                Core.Client.UnityNetworkController.DisconnectFromServer(true);
                // If DisableMatchGroup fails, the error is logged and not passed on, after the
                // abort and disconnect have already run.
                try
                {
                    WindowManager.GetWindow<MatchButtonController>().DisableMatchGroup();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
        }


        /// <summary>
        /// Invite specified player to your group.
        /// </summary>
        /// <param name="playFabId"></param>
        /// <param name="playerName"></param>
        /// <param name="teamId"></param>
        public static void InvitePlayer(string playFabId, string playerName, int teamId, int level)
        {
            // A null or empty id sends nothing.
            if (string.IsNullOrEmpty(playFabId))
                return;

            // A player not yet in a group first connects the room channel named after the room
            // owner's id, so broadcasts can flow once the invitee joins.
            if (!MatchRoomController.IsInGroup)
            {
                PhotonChatCtrl.roomChatChanel.chanelName = MatchRoomController.Room.OwnerPlayFabId;
                PhotonChatCtrl.roomChatChanel.ConnectChanel();
            }

            // The invitee stays expected until a deny, a cancel or a kick removes it.
            MatchRoomController.Room.AddExpectedPlayer(playFabId, playerName, teamId, level);

            // "from" carries the inviter's user name, which the invitee compares with its own, and
            // "fromID" carries the inviter's PlayFab id.
            var dict = new Dictionary<string, string>()
            {
                {"code", CODE_INVITE},
                {"from", PlayFabCtrl.UserName },
                {"fromID", PlayFabCtrl.PlayFabId},
                {"teamId", teamId.ToString()}
            };
            var invite = PlayFab.Json.JsonWrapper.SerializeObject(dict);

            // Sent privately to the invitee's PlayFab id.
            PhotonChatCtrl.SendPrivateMessage(playFabId, string.Empty, PhotonChatCtrl.Message.Type.Group, invite);
        }

        /// <summary>
        /// Denial the invitation from player to join the group.
        /// </summary>
        /// <param name="toPlayFabId"></param>
        public static void DenialInvite(string toPlayFabId)
        {
            // Only this player's id is needed; the inviter uses it to drop this player from its
            // expected list.
            var dict = new Dictionary<string, string>()
            {
                {"code", CODE_DENIAL_INVITE},
                {"fromID", PlayFabCtrl.PlayFabId}
            };
            var denyMsg = PlayFab.Json.JsonWrapper.SerializeObject(dict);
            PhotonChatCtrl.SendPrivateMessage(toPlayFabId, string.Empty, PhotonChatCtrl.Message.Type.Group, denyMsg);
        }

        /// <summary>
        /// Cancel the sent invitation to join the group.
        /// </summary>
        /// <param name="playFabId"></param>
        public static void SendCancelInviteMsg(string playFabId)
        {
            // The groupName field is built by ChangeOwnerIdToGroupName from the id passed in here.
            var dict = new Dictionary<string, string>()
            {
                            {"code", CODE_CANCEL_INVITE},
                            {"from", PlayFabCtrl.UserName },
                            {"groupName", MatchRoom.ChangeOwnerIdToGroupName(playFabId)}
                        };
            var cancelMsg = PlayFab.Json.JsonWrapper.SerializeObject(dict);

            PhotonChatCtrl.SendPrivateMessage(playFabId, string.Empty, PhotonChatCtrl.Message.Type.Group, cancelMsg);
            // The expected entry is removed locally right after sending, whether or not the
            // message arrives.
            MatchRoomController.Room.RemoveExpectedPlayer(playFabId);
        }

        /// <summary>
        /// Kick the specified player from the group.
        /// </summary>
        /// <param name="playFabId"></param>
        protected static void SendKickToPlayer(string playFabId)
        {
            // fromID lets the receiver in HandleKick compare the sender with its current room
            // owner.
            var dict = new Dictionary<string, string>()
            {
                {"code", CODE_KICK},
                {"fromID", PlayFabCtrl.PlayFabId}
            };
            var kickMsg = PlayFab.Json.JsonWrapper.SerializeObject(dict);
            PhotonChatCtrl.SendPrivateMessage(playFabId, string.Empty, PhotonChatCtrl.Message.Type.Group, kickMsg);
        }

        /// <summary>
        /// Send to the owner of the group cur  rent player`s equipment.
        /// </summary>
        protected static void SendEquipmentToGroupOwner()
        {
            // This player must be on the roster: the status, team, rank and level fields below all
            // read from it.
            var self = MatchRoomController.GetPlayer(PlayFabCtrl.PlayFabId);
            var dict = new Dictionary<string, string>()
            {
                {"code", CODE_GROUP_PLAYER_EQUIPMENT},
                {"from", PlayFabCtrl.UserName },
                {"fromID", PlayFabCtrl.PlayFabId}
            };
            // The guns array is cleared on this clone below, not on the instance EquipmentManager
            // returns.
            var equipment = EquipmentManager.GetEquipment().Clone();
            var specificGun = string.Empty;
            // Only the first specific gun is sent. With none, an empty string goes out, and the
            // receiver's UpdateSpecificGun skips it.
            if (equipment.specificGuns.Length > 0)
            {
                specificGun = PlayFab.Json.JsonWrapper.SerializeObject(equipment.specificGuns[0].Serialize());
            }
            dict["specificGun"] = specificGun;
            // Guns are left out of the message; only the specific gun travels, in its own field.
            equipment.guns = new string[0];
            dict["equipment"] = PlayFab.Json.JsonWrapper.SerializeObject(equipment.Serialize(true));
            // Each of these four values is an int serialized to a digit string, which the owner
            // int.Parses in HandlePlayerEquipment.
            dict["readyStatus"] = PlayFab.Json.JsonWrapper.SerializeObject((int)self.MemberStatus);
            dict["teamId"] = PlayFab.Json.JsonWrapper.SerializeObject(self.TeamId);
            dict["rank"] = PlayFab.Json.JsonWrapper.SerializeObject(self.Rank);
            dict["level"] = PlayFab.Json.JsonWrapper.SerializeObject(self.Level);

            var sendCoderEquipment = PlayFab.Json.JsonWrapper.SerializeObject(dict);
            // Sent privately to the owner, who merges it and rebroadcasts the roster.
            PhotonChatCtrl.SendPrivateMessage(MatchRoomController.Room.OwnerPlayFabId, string.Empty, PhotonChatCtrl.Message.Type.Group, sendCoderEquipment);
        }

        /// <summary>
        /// Send an equipment of every player in the group.
        /// </summary>
        protected static void SendGroupInfo()
        {
            // Builds a PU broadcast with one entry per roster member. HandleUpdatePlayersEquipment
            // reads it back by position.
            var dict = new Dictionary<string, string>()
            {
                { "code", CODE_GROUP_PLAYERS_UPDATE},
                { "fromID", PlayFabCtrl.PlayFabId}
            };

            // These parallel lists are filled in roster order, so index i always refers to the
            // same member.
            var playersIds = new List<string>();
            var names = new List<string>();
            var playersEquipments = new List<string>();
            var playersStatuses = new List<int>();
            var playersTeams = new List<int>();
            var specificGuns = new List<string>();
            var playersRanks = new List<int>();
            var playersLevels = new List<int>();

            foreach (var member in MatchRoomController.Room.Players)
            {
                playersIds.Add(member.PlayFabId);
                names.Add(member.Name);
                // A member with no equipment yet is sent a new default Equipment, which keeps the
                // arrays aligned.
                var e = member.Equipment?.Clone() ?? new Equipment();
                // For this player, the live equipment from EquipmentManager is used instead of the
                // roster copy.
                if (member.PlayFabId == PlayFabCtrl.PlayFabId)
                {
                    e = EquipmentManager.GetEquipment().Clone();
                }
                // An empty string stands in for a member without a specific gun, so this list
                // stays the same length as the others.
                specificGuns.Add(e.specificGuns.Length > 0 ? PlayFab.Json.JsonWrapper.SerializeObject(e.specificGuns[0].Serialize()) : string.Empty);
                e.guns = new string[0];
                playersEquipments.Add(PlayFab.Json.JsonWrapper.SerializeObject(e.Serialize(true)));
                playersStatuses.Add((int)member.MemberStatus);
                playersTeams.Add(member.TeamId);
                playersRanks.Add(member.Rank);
                playersLevels.Add(member.Level);
            }

            // Each list is serialized on its own and stored as a string value, so the outer
            // message stays a string-to-string dictionary.
            dict["specificGuns"] = PlayFab.Json.JsonWrapper.SerializeObject(specificGuns);
            dict["playersIds"] = PlayFab.Json.JsonWrapper.SerializeObject(playersIds);
            dict["names"] = PlayFab.Json.JsonWrapper.SerializeObject(names);
            dict["playersEquipments"] = PlayFab.Json.JsonWrapper.SerializeObject(playersEquipments);
            dict["playersStatuses"] = PlayFab.Json.JsonWrapper.SerializeObject(playersStatuses);
            dict["playersTeams"] = PlayFab.Json.JsonWrapper.SerializeObject(playersTeams);
            dict["playersRanks"] = PlayFab.Json.JsonWrapper.SerializeObject(playersRanks);
            dict[PLAYERS_LEVELS_DATA_KEY] = PlayFab.Json.JsonWrapper.SerializeObject(playersLevels);

            var groupInfoMessage = PlayFab.Json.JsonWrapper.SerializeObject(dict);
            // Broadcast on the room channel; only members whose room owner matches the sender
            // accept it.
            PhotonChatCtrl.roomChatChanel.SendMessage(string.Empty, PhotonChatCtrl.Message.Type.Group, groupInfoMessage);
        }

        /// <summary>
        /// This group requires equipment from other players
        /// </summary>
        protected static void SendRequireEquipment()
        {
            // Carries no sender id; members answer it without checking who sent it.
            var dict = new Dictionary<string, string>()
            {
                {"code", CODE_GROUP_REQUIRE_EQUIPMENT}
            };
            var info = PlayFab.Json.JsonWrapper.SerializeObject(dict);

            // Sent privately to each member except this player.
            foreach (var member in MatchRoomController.Room.Players)
            {
                if (member.PlayFabId != PlayFabCtrl.PlayFabId)
                {
                    PhotonChatCtrl.SendPrivateMessage(member.PlayFabId, string.Empty, PhotonChatCtrl.Message.Type.Group, info);
                }
            }
        }

        /// <summary>
        /// Send the status of this player to the owner of the group.
        /// </summary>
        /// <param name="memberStatus"></param>
        public static void ChangeMemberStatus(MatchRoomPlayer.MembersStatus memberStatus)
        {
            // Here "from" holds the PlayFab id, which the owner looks up on the roster.
            var dict = new Dictionary<string, string>()
            {
                {"code", CODE_GROUP_STATUS},
                {"from", PlayFabCtrl.PlayFabId },
                {"status", ((int)memberStatus).ToString() }
            };

            var memberStatusMsg = PlayFab.Json.JsonWrapper.SerializeObject(dict);
            // The owner changes the status through the cloud script and then rebroadcasts the
            // roster.
            PhotonChatCtrl.SendPrivateMessage(MatchRoomController.Room.OwnerPlayFabId, string.Empty, PhotonChatCtrl.Message.Type.Group, memberStatusMsg);
            // Restarts the countdown, so the disconnected-member check runs about 5 seconds after
            // this change.
            StartWaitForRoomMembers(WAITING_GROUP_MEMBERS_SECONDS);
        }

        /// <summary>
        /// Send a request to the owner to leave the group.
        /// </summary>
        public static void SendLeaveGroup()
        {
            // Carries no sender id; the owner reloads the roster from shared group data to see who
            // left.
            var dict = new Dictionary<string, string>()
            {
                {"code", CODE_LEAVE}
            };
            var leaveMsg = PlayFab.Json.JsonWrapper.SerializeObject(dict);
            PhotonChatCtrl.SendPrivateMessage(MatchRoomController.Room.OwnerPlayFabId, string.Empty, PhotonChatCtrl.Message.Type.Group, leaveMsg);
        }

        /// <summary>
        /// Send an asking to the group to access specified server.
        /// </summary>
        /// <param name="lobbyId"></param>
        /// <param name="ownerPlayfabId"></param>
        /// <param name="ownerTeam"></param>
        public static void SendEnterServer(string lobbyId, string ownerPlayfabId, Core.Team ownerTeam)
        {
            Debug.LogPlayFab("Ask clients to join into lobby equals " + lobbyId);
            // Match type and owner team are sent as ints, and HandleEnterServerRequest casts them
            // back.
            var dict = new Dictionary<string, string>()
            {
                {"code", CODE_ENTER_SERVER},
                {"from", PlayFabCtrl.PlayFabId },
                {"lobbyId", lobbyId },
                {"matchType", ((int)PhotonMatchType.TransformToMatchType(PhotonMatchType.matchType)).ToString() },
                {"ownerPlayfabId", ownerPlayfabId },
                {"ownerTeam", ((int)ownerTeam).ToString() }
            };
            var goToLobby = PlayFab.Json.JsonWrapper.SerializeObject(dict);
            // Broadcast on the room channel to every member.
            PhotonChatCtrl.roomChatChanel.SendMessage(string.Empty, PhotonChatCtrl.Message.Type.Group, goToLobby);
        }

        /// <summary>
        /// Send to the group the command to start matchmaking.
        /// </summary>
        /// <param name="start"></param>
        public static void SendMatchMakingStatus(bool start = true)
        {
            // A member that stops matchmaking first marks itself not ready with the owner and in
            // the match button UI.
            if (!start && !MatchRoomController.IsMasterOfRoom)
            {
                ChangeMemberStatus(MatchRoomPlayer.MembersStatus.notReady);
                MatchButtonController.ForceSetNotReadyStatus();
            }
         
            Debug.LogPlayFab("Send start/stop matchmaking ");
            // The status is written with bool.ToString, so it reads "True" or "False".
            var dict = new Dictionary<string, string>()
            {
                {"code", CODE_MATCHMAKING_STATUS_CHANGED},
                {"from", PlayFabCtrl.PlayFabId },
                {"status", start.ToString() }
            };
           
            var goToLobby = PlayFab.Json.JsonWrapper.SerializeObject(dict);
            PhotonChatCtrl.roomChatChanel.SendMessage(string.Empty, PhotonChatCtrl.Message.Type.Group, goToLobby);
        }

        /// <summary>
        /// Kick all expected players from group.
        /// </summary>
        public static void KickAllExpectedPlayers()
        {
            // Does nothing when no room exists.
            if (MatchRoomController.Room == null)
                return;
            // Each expected player gets a kick message and a server-side kick before the list is
            // cleared.
            foreach (var player in MatchRoomController.Room.ExpectedPlayers)
            {
                KickPlayer(player.PlayFabId);
            }
            MatchRoomController.Room.ClearExpectedPlayers();
        }

        /// <summary>
        /// Send my current equipment to everyone in the group.
        /// </summary>
        public static void UpdateEquipmentRequest()
        {
            // Needs Instance, because SendUpdateEquipment is an instance method.
            Instance.SendUpdateEquipment();
        }

        public static void CancelInvite(string playFabId)
        {
            // Sends nothing unless the player is still an expected invitee.
            if (MatchRoomController.Room.HasExpectedPlayer(playFabId))
            {
                Debug.LogErrorUI("Cancel Invite " + playFabId);
                SendCancelInviteMsg(playFabId);
            }
        }

        /// <summary>
        /// Kick specific player from the group.
        /// </summary>
        /// <param name="playFabId"></param>
        public static void KickPlayer(string playFabId)
        {
            // The player is told first, then removed on the server through the cloud script.
            SendKickToPlayer(playFabId);
            KickPlayerFromGroup(playFabId);
        }

        /// <summary>
        /// After a match, removes group members who do not appear in the game results. If the owner
        /// is among them, this player leaves the group instead.
        /// </summary>
        public static void TryKickDisconnectedPlayersOnFinishGame(
            List<FinishGameData> gameResults)
        {
            if (MatchRoomController.Room == null || !MatchRoomController.IsInGroup)
                return;

            var notInGameUsersId = new List<MatchRoomPlayer>(); //Group players
            var foundStatus = false; //All players found

            foreach (var member in MatchRoomController.Room.Players)
            {
                
                if (member.PlayFabId == PlayFabCtrl.PlayFabId)
                    continue;
                
                // foundStatus is set true for each result and reset to false on a match. With
                // results for users X and Y, a member matching Y ends false and is kept, while a
                // member matching neither ends true and is collected.
                foreach (var gameResult in gameResults)
                {
                    foundStatus = true;
                    // Each result's UniqueId is resolved to an in-game user, so that PlayFab ids
                    // can be compared.
                    var inGameMember = Core.Client.Game.Data.Users.GetUser(gameResult.UniqueId);
                    if (inGameMember.InGameUserModel.PlayFabId ==  member.PlayFabId)
                    {
                        foundStatus = false;
                        break;
                    }
                }

                if (foundStatus)
                {
                    notInGameUsersId.Add(member);
                }
            }

            foreach (var member in notInGameUsersId)
            {
                // If the owner is missing, this player leaves and stops; the rest of the collected
                // members are not kicked here.
                if (MatchRoomController.Room.OwnerPlayFabId == member.PlayFabId)
                {
                    LeaveGroup();
                    return;
                }
                Debug.Log("Kick player from group: " + (member.Name));
                // Only the server-side removal runs here. Unlike KickPlayer, no kick message is
                // sent to the member.
                KickPlayerFromGroup(member.PlayFabId);
            }
        }

        /// <summary>
        /// Kick specific player from the temporary group.
        /// </summary>
        /// <param name="playFabId"></param>
        private static void KickPlayerFromGroup(string playFabId)
        {
            // The cloud script removes the member with this PlayFab id from the shared group data.
            var request = new ExecuteCloudScriptRequest()
            {
                FunctionName = "kickFromGroup",
                FunctionParameter = new { memberPlayfabId = playFabId }
            };

            // On success the kick event fires, and through Awake's routing so does
            // OnGroupStateChanged; then the roster is reloaded.
            Action<ExecuteCloudScriptResult> result = delegate (ExecuteCloudScriptResult response) // result give server response
            {
                try
                {
                    OnKickPlayerFromGroup?.Invoke(playFabId);
                    GetGroupInfo(MatchRoomController.Room.Name);
                }
                catch (Exception e)
                {
                    Debug.LogErrorPlayFab("Error" + e.Message);
                    // A failure inside the success handler falls back to a fresh solo group.
                    CreateGroup();
                }
            };

            Action<PlayFabError> error = delegate (PlayFabError playFabError)
            {
                Debug.LogErrorPlayFab("Error" + playFabError.ErrorMessage);
                CreateGroup();
            };


            // The call is asynchronous, so the callbacks above run later.
            PlayFabClientAPI.ExecuteCloudScript(request, result, error, null);
        }

        /// <summary>
        /// Rejoin group if you are was disconnected.
        /// </summary>
        public void ReEnterGroup()
        {
            // Joins or creates the Photon room GroupNetCtrl.GroupRoom, sized to the current match
            // type's maximum user count.
            PhotonNet.JoinOrCreateRoom(GroupNetCtrl.GroupRoom,  PhotonMatchType.GetMaxUsersCount(), false);

            // If a last group id is stored, that group is reloaded; otherwise a new group is
            // created.
            if (PlayFabUserInfoCtrl.userReadOnlyData.ContainsKey(GROUP_READONLY_DATA_NAME))
                GetGroupInfo(PlayFabUserInfoCtrl.userReadOnlyData[GROUP_READONLY_DATA_NAME].Value);
            else
                CreateGroup();
        }

        /// <summary>
        /// Enter to the specified group.
        /// </summary>
        /// <param name="groupId"></param>
        /// <param name="teamId"></param>
        /// <param name="ownerName"></param>
        private static void EnterInGroup(string groupId, int teamId, string ownerName)
        {
            // The cloud script adds this player to the named shared group on the given team.
            var request = new ExecuteCloudScriptRequest()
            {
                FunctionName = "enterGroup",
                FunctionParameter = new { _groupName = groupId, _teamId = teamId}
            };

            // On success the equipment goes to the owner, the owner's channel is connected, the
            // countdown starts and the enter event fires. Room.OwnerPlayFabId must already be set;
            // AcceptInvite does this before calling.
            Action<ExecuteCloudScriptResult> result = delegate (ExecuteCloudScriptResult response)
            {
                try
                {
                    SendEquipmentToGroupOwner();
                    PhotonChatCtrl.roomChatChanel.chanelName = MatchRoomController.Room.OwnerPlayFabId;
                    PhotonChatCtrl.roomChatChanel.ConnectChanel();
                    StartWaitForRoomMembers(WAITING_GROUP_MEMBERS_SECONDS);
                    OnPlayerEnterInGroup?.Invoke();
                }
                catch (Exception e)
                {                 
                    Debug.LogErrorPlayFab("Error" + e.Message);
                    CreateGroup();
                }
            };

            // A server error leaves this player in a new solo group.
            Action<PlayFabError> error = delegate (PlayFabError playFabError)
            {
                Debug.LogErrorPlayFab("Error" + playFabError.ErrorMessage);
                CreateGroup();
            };

            PlayFabClientAPI.ExecuteCloudScript(request, result, error, null);
        }

        /// <summary>
        /// Create room for the group?
        /// </summary>
        public static void CreateGroup()
        {
            // The cloud script creates a group for this player, and the success handler then loads
            // it under the name built from this player's own id.
            var request = new ExecuteCloudScriptRequest()
            {
                FunctionName = "createGroup"
            };

            Action<ExecuteCloudScriptResult> result = delegate (ExecuteCloudScriptResult response)
            {
                try
                {
                    GetGroupInfo(MatchRoom.ChangeOwnerIdToGroupName(PlayFabCtrl.PlayFabId));
                }
                catch (Exception e)
                {
                    // Failures here are only logged, and nothing is retried.
                    Debug.LogErrorPlayFab("Error" + e.Message);
                }
            };

            Action<PlayFabError> error = delegate (PlayFabError playFabError)
            {
                Debug.LogErrorPlayFab("Error" + playFabError.ErrorMessage);
            };

            PlayFabClientAPI.ExecuteCloudScript(request, result, error);
        }

        /// <summary>
        /// Get info about specified group.
        /// </summary>
        /// <param name="groupId"></param>
        public static void GetGroupInfo(string groupId)
        {
            // Rebuilds the local roster from the group's shared data, then exchanges equipment and
            // starts the countdown.
            Action<GetSharedGroupDataResult> getSharedGroupDataResult = delegate (GetSharedGroupDataResult result)
            {
                try
                {
                    // The room takes the requested name before the data is checked, including when
                    // the data turns out to be invalid.
                    MatchRoomController.Room.ChangeRoomName(groupId);

                    var sharedGroupData = result.Data;
                    // A missing ids, statuses or teams key gives null, while missing ranks give an
                    // empty array.
                    var playersIds =
                        DeserializeSharedJson<string[]>(MEMBERS_DATA_KEY, sharedGroupData, null);

                    var statuses =
                        DeserializeSharedJson<int[]>(MEMBERS_STATUS_DATA_KEY, sharedGroupData, null);

                    var teamIds =
                        DeserializeSharedJson<int[]>(TEAM_IDS_DATA_KEY, sharedGroupData, null);

                    var ranks = DeserializeSharedJson(PLAYERS_RANKS_DATA_KEY, sharedGroupData, new int[0]);
                    var playerLevels = DeserializeSharedJson<int[]>(PLAYERS_LEVELS_DATA_KEY, sharedGroupData, null);
                    
                    // Missing or short levels are replaced by zeros, one per rank. For example,
                    // ranks [5, 7] with no levels give levels [0, 0].
                    if (playerLevels == null || playerLevels.Length < ranks.Length)
                    {
                        playerLevels = new int[ranks.Length];
                        for (int i = 0; i < ranks.Length; i++)
                        {
                            playerLevels[i] = 0;
                        }
                    }
                    // Ids and statuses must both exist and have the same length, or a fresh group
                    // is created.
                    if (playersIds == null ||
                        statuses == null ||
                        playersIds.Length != statuses.Length)
                    {
                        CreateGroup();
                    }
                    else
                    {
                        // Locally known members not in the shared data are removed first.
                        MatchRoomController.RemoveUnnecessaryMembers(playersIds);
                        for (var i = 0; i < playersIds.Length; i++)
                        {
                            // Name and equipment are not stored in shared data, so they are pushed
                            // empty; PE and PU messages fill them later. A teams, ranks or levels
                            // array shorter than the ids throws here, and the catch below creates
                            // a new group.
                            MatchRoomController.Room.PushPlayer(playersIds[i], string.Empty, null, statuses[i], teamIds[i], ranks[i], playerLevels[i]);
                        }
                    }
                    
                    // The owner requests equipment from every member, and a member sends its own
                    // equipment to the owner. Both wait for the chat connection first.
                    Instance.StartCoroutine(MatchRoomController.IsMasterOfRoom
                        ? Instance.SendRequireEquipmentToMembersCoroutine()
                        : Instance.SendEquipmentToGroupOwnerCoroutine());
                    
                    // Each roster reload restarts the disconnected-member countdown.
                    StartWaitForRoomMembers(WAITING_GROUP_MEMBERS_SECONDS);
                    OnGroupStateChanged?.Invoke();
                }

                catch (Exception e)
                {
                    // Any exception while rebuilding the roster leaves this player in a new solo
                    // group.
                    Debug.LogErrorPlayFab("Get Group Info exception: " + e);
                    CreateGroup();
                }
            };

            Action<PlayFabError> getSharedGroupDataError = delegate (PlayFabError error)
            {
                Debug.LogErrorPlayFab("Error" + error.ErrorMessage);
                CreateGroup();
            };

            // The group id is used as the PlayFab SharedGroupId.
            var requestSharedGroupData = new GetSharedGroupDataRequest()
            {
                SharedGroupId = groupId
            };
            PlayFabClientAPI.GetSharedGroupData(requestSharedGroupData, getSharedGroupDataResult, getSharedGroupDataError);
        }

        /// <summary>
        /// Leave from the current group.
        /// </summary>
        public static void LeaveGroup()
        {
            // Asks the cloud script to remove this player from the group, without deleting the
            // group.
            var request = new ExecuteCloudScriptRequest()
            {
                FunctionName = "leaveGroup",
                FunctionParameter = new { isGroupDeleteRequest = false, message = string.Empty, isPrivateRoom = true }
            };

            // On success the owner is told with LV, the leave event fires, and a new solo group is
            // created.
            Action<ExecuteCloudScriptResult> result = delegate (ExecuteCloudScriptResult response)
            {
                try
                {
                    SendLeaveGroup();
                    OnPlayerLeaveGroup?.Invoke();
                    CreateGroup();
                }
                catch (Exception e)
                {
                    Debug.LogErrorPlayFab("Error" + e.Message);
                    CreateGroup();
                    SendLeaveGroup();
                    OnPlayerLeaveGroup?.Invoke();
                }
            };

            // A server error still runs the same three steps, so this player ends up out of the
            // old group locally either way.
            Action<PlayFabError> error = delegate (PlayFabError playFabError)
            {
                Debug.LogErrorPlayFab("Error" + playFabError.ErrorMessage);
                CreateGroup();
                SendLeaveGroup();
                OnPlayerLeaveGroup?.Invoke();
            };

            PlayFabClientAPI.ExecuteCloudScript(request, result, error);
        }

        /// <summary>
        /// Returns the given fallback when the key is absent; otherwise it parses the record's
        /// Value string as JSON into T.
        /// </summary>
        private static T DeserializeSharedJson<T>(string key, Dictionary<string, SharedGroupDataRecord> data, T result)
        {
            return data.ContainsKey(key)
            ? PlayFab.Json.JsonWrapper.DeserializeObject<T>(data[key].Value)
            : result;
        }

        /// <summary>
        /// Change status of the specified player in the group.
        /// </summary>
        /// <param name="memberId"></param>
        /// <param name="statusId"></param>
        public static void ChangeGroupUserStatus(string memberId, int statusId)
        {
            // Called on the owner's side. The cloud script sets the member's status and returns
            // the status it stored.
            var request = new ExecuteCloudScriptRequest()
            {
                FunctionName = "changeGroupUserStatus",
                FunctionParameter = new { playerIdToChange = memberId, playerStatusId = statusId }
            };

            Action<ExecuteCloudScriptResult> result = delegate (ExecuteCloudScriptResult response) // result give server response
            {
                try
                {
                    // A statusCode of 0 counts as success. The playerStatus from the server, not
                    // the requested value, is applied locally.
                    JsonObject jsonResult = response.FunctionResult as JsonObject;
                    if (int.Parse(jsonResult["statusCode"].ToString()) == 0)
                    {
                        var player = MatchRoomController.GetPlayer(memberId);
                        if (player != null)
                        {
                            player.ChangeMemberStatus(int.Parse(jsonResult["playerStatus"].ToString()));
                            // Rebroadcasts the roster, so members see the new status.
                            SendGroupInfo();
                        }
                    }
                    else
                    {
                        // A nonzero statusCode is handled by creating a new group.
                        CreateGroup();
                    }
                }
                catch (Exception e)
                {
                    Debug.LogErrorPlayFab("Error" + e.Message);
                    CreateGroup();
                }
            };

            Action<PlayFabError> error = delegate (PlayFabError playFabError)
            {
                Debug.LogErrorPlayFab("Error" + playFabError.ErrorMessage);
                CreateGroup();
            };
            PlayFabClientAPI.ExecuteCloudScript(request, result, error);
        }


        /// <summary>
        /// Checks each frame until chat is ready, then connects the owner's channel so the owner's
        /// reply can arrive, and only then sends the equipment.
        /// </summary>
        private IEnumerator SendEquipmentToGroupOwnerCoroutine()
        {
            while (!PhotonChatCtrl.IsReady()) //wait for chat connection
            {
                yield return null;
            }
            PhotonChatCtrl.roomChatChanel.chanelName = MatchRoomController.Room.OwnerPlayFabId; //after this connection we can get response
            PhotonChatCtrl.roomChatChanel.ConnectChanel();

            SendEquipmentToGroupOwner(); 
        }

        /// <summary>
        /// The owner's version of the same wait: once chat is ready, it connects its own channel
        /// and asks each member for equipment.
        /// </summary>
        private IEnumerator SendRequireEquipmentToMembersCoroutine()
        {
            while (!PhotonChatCtrl.IsReady())
            {
                yield return null;
            }
            PhotonChatCtrl.roomChatChanel.chanelName = MatchRoomController.Room.OwnerPlayFabId;
            PhotonChatCtrl.roomChatChanel.ConnectChanel();

            SendRequireEquipment();
        }

        /// <summary>
        /// Counts down in 0.1-second realtime steps, so it is not affected by time scale; 5 seconds
        /// takes about 50 steps. Then it runs the disconnected-member check and ignores the result.
        /// </summary>
        private IEnumerator WaitForMembersInRoomCoroutine(float waitingTime)
        {
            groupWaitingTime = waitingTime;
            while (groupWaitingTime > 0f)
            {
                groupWaitingTime -= 0.1f;
                yield return new WaitForSecondsRealtime(.10f);
            }
            CheckIfPlayerDisconnected();
        }

        /// <summary>
        /// Stops any running countdown before starting a new one, so repeated calls push the check
        /// later instead of stacking checks.
        /// </summary>
        public static void StartWaitForRoomMembers(float waitingTime)
        {
            if (waitForMembersCoroutine != null)
                Instance.StopCoroutine(waitForMembersCoroutine);

            waitForMembersCoroutine = Instance.StartCoroutine(Instance.WaitForMembersInRoomCoroutine(waitingTime));
        }

        /// <summary>
        /// Accept invite for joining into party
        /// </summary>
        /// <param name="groupOwnerId"></param>
        /// <param name="teamId"></param>
        public static void AcceptInvite(string groupOwnerId, int teamId, string ownerName)
        {
            // Before joining another group, an owner kicks its own members and a member notifies
            // its current owner.
            if (MatchRoomController.IsInGroup)
            {
                if (MatchRoomController.IsMasterOfRoom)
                {
                    MatchRoomController.KickAllPlayersFromGroup();
                }
                else
                {
                    SendLeaveGroup();
                }
            }

            // If the owner is not online in the chat friend list, the invite is dropped and this
            // player starts a new group.
            if (PhotonChatCtrl.GetFriendStatus(groupOwnerId) != (int)PhotonPlayer.UserState.online)
            {
                Debug.Log("Group owner was disconnected! Denial invite.");
                CreateGroup();
                return;
            }

            try
            {
                // The owner is pushed with status, team and rank 0 and with this player's own
                // current level, then this player is added with the invited team.
                MatchRoomController.Room.PushPlayer(groupOwnerId, ownerName, null, 0, 0, 0, PlayFabUserInfoCtrl.currentLevel);
                MatchRoomController.PushSelfToRoom(teamId);
                // The group name is built from the owner's id, the same way CreateGroup names a
                // group after this player's id.
                MatchRoomController.Room.ChangeRoomName(MatchRoom.ChangeOwnerIdToGroupName(groupOwnerId));
                EnterInGroup(MatchRoom.ChangeOwnerIdToGroupName(groupOwnerId), teamId, ownerName);
            }
            catch
            {
                return;
            }
        }

        /// <summary>
        /// Restores the single specific gun that the sender serialized separately from the rest of
        /// the equipment.
        /// </summary>
        private void UpdateSpecificGun(Equipment equipment, string specificGunString)
        {
            // An empty string means the sender had no specific gun, so the equipment is left as it
            // is.
            if (string.IsNullOrEmpty(specificGunString))
                return;

            var dict =
                PlayFab.Json.JsonWrapper.DeserializeObject<Dictionary<string, string>>(specificGunString);

            // Replaces the whole specificGuns array with just this one gun.
            var specGun = Shared.Models.InGameGunModel.Deserialize(dict);
            equipment.specificGuns = new [] {specGun};
        }

        /// <summary>
        /// Send to the owner of the group current player`s equipment or send to group all equipment.
        /// </summary>
        private void SendUpdateEquipment()
        {
            // Nothing is sent when there is no room or when this player is alone in it.
            if (MatchRoomController.Room == null || MatchRoomController.Room.Players.Count <= 1)
                return;

            // The owner broadcasts the full roster, and a member sends only its own equipment to
            // the owner.
            if (MatchRoomController.IsMasterOfRoom)
            {
                SendGroupInfo();
            }
            else
            {
                SendEquipmentToGroupOwner();
            }
        }

        private void UpdateGroupInfoAndGraphic()
        {
        }
    }
}
