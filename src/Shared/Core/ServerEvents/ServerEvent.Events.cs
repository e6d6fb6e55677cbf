/*
 * Server events, each decoded from a byte payload by Deserialize and then acted on by Execute with
 * the network connection. Deserialize must run first, since Execute reads the fields it sets.
 * MatchmakingPlayersChangedEvent and ServerStatusChangedEvent each take one byte and only log.
 * TransferUserModelsEvent loads the current user id and a counted list of user models into the
 * game's users container, and during matchmaking tells the server the player is ready to load.
 * UserKickedEvent reads a custom-game flag and a reason, disconnects, stops two singleton
 * coroutines and, for three reasons, may apply a punishment and then exits to the menu.
 */
using System;
using System.Collections.Generic;
using Core;
using static Core.Client;
using Shared.Models;
using Shared.UnityHelpers;
using SolleTia.BackEnd;
using UnityEngine.Networking;
using Debug = Core.Debug;

namespace Shared.Core.ServerEvents
{
    public class MatchmakingPlayersChangedEvent : ServerEvent
    {
        /// <summary>
        /// One byte, so the count ranges from 0 to 255.
        /// </summary>
        public byte playersCount;
        
        public override void Deserialize(byte[] serializedBytes)
        {
            // A payload of any other length only logs, and playersCount keeps its earlier value,
            // which is 0 on a new instance.
            if (serializedBytes.Length != 1)
            {
                Debug.LogError("Error while terad players count!!!");
                return;
            }
            playersCount = serializedBytes[0];
        }

        public override void Execute(NetworkConnection conn)
        {
            Debug.LogMatchMaking($"Changed count on players in matchmaking queue: {playersCount}");
        }
    }
    
    /// <summary>
    /// Base type for every event here: subclasses decode their payload in Deserialize and act on it
    /// in Execute.
    /// </summary>
    public abstract class ServerEvent
    {
        public ServerEventsTypes EventType;
        
        public abstract void Deserialize(byte[] serializedBytes);
        public abstract void Execute(NetworkConnection conn);
    }
    
    public class ServerStatusChangedEvent : ServerEvent
    {
        private GlobalServerStatus serverStatus;

        public override void Deserialize(byte[] serializedBytes)
        {
            if (serializedBytes.Length != 1)
            {
                UnityEngine.Debug.LogError("Error while deserialize server status!");
                return;
            }
            // The byte is cast straight to the enum, so a value with no named member still casts
            // without error.
            serverStatus = (GlobalServerStatus)serializedBytes[0];
        }
        
        public override void Execute(NetworkConnection conn)
        {
            UnityEngine.Debug.LogError($"Execute server state {serverStatus}");
        }
    }
    
    public class TransferUserModelsEvent : ServerEvent
    {
        /// <summary>
        /// Looked up through Client on every access, so it always reaches the game's current users
        /// container.
        /// </summary>
        private static global::Core.Shared.GameLogic.DataContainers.GameUsersContainer Users => global::Core.Client.Game.Data.Users;

        private short uniqueUserId;
        
        public override void Deserialize(byte[] usersInfo)
        {
            // Payload layout: an Int16 current user id, an Int32 count, then that many
            // InGameUserModel records read one after another from the same reader.
            var netReader = new NetworkReader(usersInfo);

            // The current user id is read and set before the list, matching the order of fields in
            // the payload.
            Users.SetCurrent(netReader.ReadInt16());

            var count = netReader.ReadInt32();
            var list = new List<InGameUserModel>();
            for (var i = 0; i < count; i++)
            {
                // Each model reads its own fields from the shared reader, so the field order must
                // match what the sender wrote.
                list.Add(new InGameUserModel(ref netReader));
            }

            // The container gets the full list only after every model has been read.
            Users.Set(list);
        }

        public override void Execute(NetworkConnection conn)
        {
            Debug.Log("Recieved new users models info!");

            // Only a client in the matchmaking state reports OnPlayerReadyToLoad; in other states
            // the update is only logged.
            if (Client.StatusManager.IsStatus(ClientStatusType.StateMatchmaking))
            {
                // The message carries this client's PlayFabId.
                UnityNetworkController.SendMessageToServer(GameServerMsgTypes.OnPlayerReadyToLoad, new PlayerPlayFabMessage(){PlayFabId = PlayFabCtrl.PlayFabId});
                Debug.LogNetworkMessage("Send OnPlayerReadyToLoad");
            }
        }
    }
    
    public class UserKickedEvent : ServerEvent
    {
        [Serializable]
        public enum KickReason : byte
        {
            Unknown = 0,
            ServerNotInGame = 10,
            WrongConnectMessage = 20,
            WrongMatchmakingMessage = 21,
            CantMatchMakeUser = 22,
            WrongPlayerPlayFabMessage = 23,
            UserRequest = 30,
            ExpiredAuthWaitingTime = 40,
            ErrorWhenFetchData = 50,
            InvalidUser = 51,
            UserIsBaned = 52,
            PartyOwnerLeave = 60,
            AuthenticationFail = 70,
            WrongOnCustomServerConnected = 80,
            PrematureReconnect = 81,
        }

        /// <summary>
        /// Stored as a byte-backed enum read directly from the payload.
        /// </summary>
        public KickReason Reason;
        
        private bool isCustomGame;
        
        /// <summary>
        /// Payload layout: byte 0 is the custom-game flag and byte 1 is the kick reason.
        /// </summary>
        public override void Deserialize(byte[] deserelializedInfo)
        {
            if (deserelializedInfo.Length != 2)
            {
                Debug.LogError("Error while read kicked event!");
            }

            // Only the value 1 marks a custom game; any other byte counts as not custom.
            isCustomGame = deserelializedInfo[0] == 1;
            // Byte values with no matching member reach the default branch of the switch below.
            Reason = (KickReason)deserelializedInfo[1];
        }
        
        public override void Execute(NetworkConnection conn)
        {
            Debug.LogErrorNetworkMessage($"Recieved UserKickedEvent! Reason: {Reason}");
            
            UnityNetworkController.DisconnectFromServer(true);
            
            SharedSingletons.CoroutinesController.StopSingletonCoroutine(GlobalConstants.KickedEvents.LeaveToMenuCoroutineName);
            // This coroutine is stopped by a literal name, so the name must match the one used
            // where the coroutine is started.
            SharedSingletons.CoroutinesController.StopSingletonCoroutine("ReconnectCoroutine");
            
            // Only Unknown, UserRequest and PartyOwnerLeave lead to a return to the menu; the
            // other listed reasons stop after the disconnect and the coroutine stops above.
            switch (Reason)
            {
                case KickReason.Unknown:
                case KickReason.UserRequest:
                case KickReason.PartyOwnerLeave:
                    //if this message came on the custom game - don't need to sync punishments
                    if (Client.StatusManager.IsInGameState() && isCustomGame == false)
                    {
                        MatchingPunishManager.SetPunishmentOnExitNotFinishedGame();
                    }
                    // The exit to the menu happens for these three reasons whether or not a
                    // punishment was applied.
                    ScenesManager.ExitToMenu();
                    break;
                case KickReason.WrongConnectMessage:
                case KickReason.WrongMatchmakingMessage:
                case KickReason.CantMatchMakeUser:
                case KickReason.ErrorWhenFetchData:
                case KickReason.InvalidUser:
                case KickReason.UserIsBaned:
                case KickReason.WrongOnCustomServerConnected:
                case KickReason.PrematureReconnect:
                case KickReason.ServerNotInGame:
                case KickReason.ExpiredAuthWaitingTime:
                case KickReason.AuthenticationFail:
                    break;
                default:
                    // For example, a reason byte of 99 lands here and logs an error after the
                    // client has already disconnected.
                    Debug.LogError($"Not implemented kick reason: {Reason}");
                    break;
            }
        }
    }
}
