/*
 * Tracks who belongs to one match room: players already in it and players who are expected but
 * have not arrived. PushPlayer takes incoming player data and does one of three things: it updates
 * a player already listed, moves an expected player into Players, or creates a new entry. The
 * expected-player methods maintain the waiting list. Each method that changes a list raises one of
 * two static events afterwards, even when nothing was found or added. IsAllInMatchRoom reads both
 * lists to decide whether everyone is present. The room name and owner id are linked through the
 * two static conversion helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolleTia.BackEnd;
using UnityEngine;

namespace Assets.Scripts.MatchGameRoom
{
    [Serializable]
    public class MatchRoom
    {
        /// <summary>
        /// Static, so one subscription covers every MatchRoom instance, and handlers get no
        /// argument saying which room or player changed.
        /// </summary>
        public static event Action OnPlayersListChanged;
        public static event Action OnExpectedPlayersListChanged;

        private const string GROUP_PREFIX = "G"; //для префикса названия группы в фотоне

        [SerializeField]
        private string name;
        public string Name
        {
            get { return name; }
            private set { name = value; }
        }

        [SerializeField]
        private string ownerPlayFabId;
        public string OwnerPlayFabId
        {
            get { return ownerPlayFabId; }
            private set { ownerPlayFabId = value; }
        }

        [SerializeField]
        private int maxPlayers;
        public int MaxPlayers
        {
            get { return maxPlayers; }
        }

        [SerializeField]
        private bool isVisible;
        public bool IsVisible
        {
            get { return isVisible; }
        }

        [SerializeField]
        private List<MatchRoomPlayer> players;
        /// <summary>
        /// Returns the live list, so callers who edit it directly bypass OnPlayersListChanged.
        /// </summary>
        public List<MatchRoomPlayer> Players
        {
            get { return players; }
        }

        [SerializeField]
        private List<MatchRoomPlayer> expectedPlayers;
        /// <summary>
        /// Live list as well; direct edits skip OnExpectedPlayersListChanged.
        /// </summary>
        public List<MatchRoomPlayer> ExpectedPlayers
        {
            get { return expectedPlayers; }
        }


        /// <summary>
        /// The owner id is taken as given here. Only ChangeRoomName derives it from the name.
        /// </summary>
        public MatchRoom(string roomName, int maxPlayers, bool isVisible, string ownerPlayFabId)
        {
            this.Name = roomName;
            this.maxPlayers = maxPlayers;
            this.isVisible = isVisible;
            players = new List<MatchRoomPlayer>();
            expectedPlayers = new List<MatchRoomPlayer>();
            this.OwnerPlayFabId = ownerPlayFabId;
        }


        /// <summary>
        /// Fires OnPlayersListChanged whether or not the player was in the list.
        /// </summary>
        public void RemovePlayer(MatchRoomPlayer player)
        {
            Players.Remove(player);
            OnPlayersListChanged?.Invoke();
        }

        public void ChangeRoomName(string roomName)
        {
            Name = roomName;
            // Owner id follows the new name with its first two characters dropped, e.g. "G_abc"
            // gives "abc", the reverse of ChangeOwnerIdToGroupName.
            OwnerPlayFabId = ChangeGroupNameToOwnerId(roomName);
        }

        /// <summary>
        /// Players is searched before ExpectedPlayers, so an id present in both is updated in
        /// Players only.
        /// </summary>
        public void PushPlayer(string playFabId, string playerName, Equipment playerEquipment, int memberStatus, int teamId, int rank, int level)
        {
            var player = Players.FirstOrDefault(p => p.PlayFabId == playFabId);
            if (player != null)
            {
                // The visual refresh flag is considered only when both the stored and the new
                // equipment exist.
                if (player.Equipment != null && playerEquipment != null)
                {
                    // Only the first specific gun is compared, and an empty array on either side
                    // skips the comparison.
                    if (player.Equipment.specificGuns.Length > 0 && playerEquipment.specificGuns.Length > 0 && player.Equipment.specificGuns[0].GunId != playerEquipment.specificGuns[0].GunId)
                    {
                        player.IsNeedUpdateVisual = true;
                    }

                    // A different clothes count marks the visual as stale even if the first items
                    // match, e.g. 2 items against 3.
                    if (player.Equipment.clothes.Length != playerEquipment.clothes.Length || (player.Equipment.clothes.Length > 0 && player.Equipment.clothes[0] != playerEquipment.clothes[0]))
                    {
                        player.IsNeedUpdateVisual = true;
                    }
                }

                player.UpdatePlayerInfo(playerEquipment, playerName, memberStatus, teamId, rank, level);
            }
            else
            {
                // An expected player is updated and then moved into Players.
                // OnExpectedPlayersListChanged is not raised on this path.
                player = ExpectedPlayers.FirstOrDefault(p => p.PlayFabId == playFabId);
                if (player != null)
                {
                    player.UpdatePlayerInfo(playerEquipment, playerName, memberStatus, teamId, rank, level);
                    ExpectedPlayers.Remove(player);
                    Players.Add(player);
                }
                else
                {
                    player = new MatchRoomPlayer(playFabId, playerEquipment, playerName, memberStatus, teamId, level);
                    // Set separately because the constructor takes no rank.
                    player.Rank = rank;
                    Players.Add(player);
                }
            }

            // Raised on all three paths: update, promotion and new entry.
            OnPlayersListChanged?.Invoke();
        }

        /// <summary>
        /// True only when nobody is still expected and every player is fully loaded. Every player
        /// except the local one (PlayFabCtrl.PlayFabId) must also be online. An empty room with no
        /// expected players returns true.
        /// </summary>
        public bool IsAllInMatchRoom()
        {
            if (ExpectedPlayers.Count > 0)
            {
                return false;
            }
            foreach (var player in Players)
            {
                if (!player.IsFullyLoaded)
                {
                    return false;
                }

                if (player.PlayFabId != PlayFabCtrl.PlayFabId && !player.IsOnline)
                {
                    return false;
                }
            }
            return true;
        }

        public static string ChangeOwnerIdToGroupName(string ownerId)
        {
            // e.g. owner id "abc" becomes "G_abc".
            return $"{GROUP_PREFIX}_{ownerId}";
        }

        public static string ChangeGroupNameToOwnerId(string roomName)
        {
            // Always drops exactly two characters, whatever they are. A name of two characters or
            // fewer, such as "G_", is returned unchanged.
            if (roomName.Length > 2)
            {
                return roomName.Substring(2);
            }

            return roomName;
        }

        public void AddExpectedPlayer(string playFabId, string playerName, int teamId, int level)
        {
            // A duplicate id is ignored, but the event still fires. New expected players have null
            // equipment and member status 0.
            if (ExpectedPlayers.Count(player => player.PlayFabId == playFabId) == 0)
            {
                ExpectedPlayers.Add(new MatchRoomPlayer(playFabId, null, playerName, 0, teamId, level));
            }


            OnExpectedPlayersListChanged?.Invoke();
        }

        public void RemoveExpectedPlayer(string playFabId)
        {
            var player = ExpectedPlayers.FirstOrDefault(p => p.PlayFabId == playFabId);
            // An unknown id changes nothing, yet the event below is still raised.
            if (player != null)
            {
                ExpectedPlayers.Remove(player);
            }


            OnExpectedPlayersListChanged?.Invoke();
        }

        public bool HasExpectedPlayer(string playFabId)
        {
            return ExpectedPlayers.Count(player => player.PlayFabId == playFabId) > 0;
        }

        public bool HasAnyExpectedPlayer()
        {
            return ExpectedPlayers.Count > 0;
        }

        public void ClearExpectedPlayers()
        {
            ExpectedPlayers.Clear();

            OnExpectedPlayersListChanged?.Invoke();
        }
    }
}
