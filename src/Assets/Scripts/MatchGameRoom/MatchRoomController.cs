/*
 * Keeps one shared MatchRoom in the static Room property and answers questions about it: member
 * lookup, team makeup, readiness, and rank and level summaries. Room is null until CreateRoom and
 * again after DestroyRoom. Checks that ask "who is in the group" look at both joined Players and
 * ExpectedPlayers. Rank, level and readiness figures use joined Players only. Invites and kicks
 * are resolved locally to PlayFab ids and then passed to MatchRoomNet. Methods without their own
 * null check expect Room to be set.
 */
using System;
using System.Linq;
using SolleTia.BackEnd;
using UnityEngine;

namespace Assets.Scripts.MatchGameRoom
{
    public static class MatchRoomController
    {
        public static MatchRoom Room { get; private set; }
        /// <summary>
        /// Joined and expected members count together, so 1 joined player plus 1 pending invitee
        /// gives 2 and counts as a group.
        /// </summary>
        public static bool IsInGroup => Room != null && Room.Players.Count + Room.ExpectedPlayers.Count > 1;

        /// <summary>
        /// A custom game is a group with members on both team 0 and team 1.
        /// </summary>
        public static bool IsCustomGame => IsInGroup && !AllMembersFromOneTeam();

        public static bool IsPlayerInParty(string playfabId)
        {
            MatchRoomPlayer player = GetPlayer(playfabId);
            // A player is in a party when every joined and expected member shares that player's
            // team.
            return player != null && AllMembersFromOneTeam(player.TeamId);
        }

        public static void CreateRoom(string roomName, int maxPlayers, bool isVisible, string ownerPlayfabId)
        {
            Room = new MatchRoom(roomName, maxPlayers, isVisible, ownerPlayfabId);
            // The creator joins at once, on team 0 and with notReady status.
            PushSelfToRoom();
        }

        public static void DestroyRoom()
        {
            Room = null;
        }

        public static void PushSelfToRoom(int teamId = 0)
        {
            // Reads the local profile, equipment, rank and level at call time; Room must already
            // exist.
            Room.PushPlayer(PlayFabCtrl.PlayFabId,
                PlayFabCtrl.UserName,
                EquipmentManager.GetEquipment(),
                (int)MatchRoomPlayer.MembersStatus.notReady,
                teamId,
                PlayFabUserInfoCtrl.rank,
                PlayFabUserInfoCtrl.currentLevel);
        }

        public static void UpdatePlayerName(string playfabId, string newName)
        {
            if (string.IsNullOrEmpty(playfabId)) return;
            if (string.IsNullOrEmpty(newName)) return;
            if (Room == null) return;
            MatchRoomPlayer playerToUpdate = GetPlayer(playfabId);
            if (playerToUpdate == null) return;
            // Every other field is copied from the found entry, so only the name differs in the
            // pushed data.
            Room.PushPlayer(
                playerToUpdate.PlayFabId,
                newName,
                playerToUpdate.Equipment,
                (int)playerToUpdate.MemberStatus,
                playerToUpdate.TeamId,
                playerToUpdate.Rank,
                playerToUpdate.Level);
        }

        public static MatchRoomPlayer GetPlayer(string playFabId)
        {
            if (Room == null) return null;
            MatchRoomPlayer foundPlayer = Room.Players.FirstOrDefault(player => player.PlayFabId == playFabId);
            // Joined players are searched first; expected players are searched only when no joined
            // player matches.
            return foundPlayer ?? Room.ExpectedPlayers.FirstOrDefault(player => player.PlayFabId == playFabId);
        }


        public static bool IsMasterOfRoom => Room != null && Room.OwnerPlayFabId == PlayFabCtrl.PlayFabId;

        public static void RemoveUnnecessaryMembers(string[] membersIds)
        {
            foreach (MatchRoomPlayer member in Room.Players)
            {
                // Members whose ids appear in membersIds are kept.
                if (membersIds.Contains(member.PlayFabId)) continue;
                Room.RemovePlayer(member);
                // After a removal the scan starts again from the top rather than continuing over
                // the collection it just changed; the method ends when a full pass removes
                // nothing.
                RemoveUnnecessaryMembers(membersIds);
                return;
            }
        }

        public static bool IsAllInMatchRoom => Room != null && Room.IsAllInMatchRoom();


        public static bool AllMembersFromOneTeam(int myTeamId)
        {
            foreach (MatchRoomPlayer roomPlayer in Room.Players)
            {
                if (roomPlayer.TeamId != myTeamId) return false;
            }
            foreach (MatchRoomPlayer roomPlayer in Room.ExpectedPlayers)
            {
                if (roomPlayer.TeamId != myTeamId) return false;
            }
            // Also true when both lists are empty.
            return true;
        }

        public static bool IsLocalPlayerReadyToMatch()
        {
            MatchRoomPlayer.MembersStatus? localPlayerMemberStatus = GetLocalPlayerMemberStatus();
            return localPlayerMemberStatus == MatchRoomPlayer.MembersStatus.ready;
        }

        public static MatchRoomPlayer.MembersStatus? GetLocalPlayerMemberStatus()
        {
            // Null when there is no room or the local player is in neither list.
            return GetPlayer(PlayFabCtrl.PlayFabId)?.MemberStatus;
        }

        public static int GetLocalPlayerTeam()
        {
            // Falls back to team 0 when the local player is not found.
            return GetPlayer(PlayFabCtrl.PlayFabId)?.TeamId ?? 0;
        }

        public static bool IsRoomOwnerActive()
        {
            MatchRoomPlayer roomOwner = GetPlayer(Room.OwnerPlayFabId);
            if (roomOwner == null) return false;
            // The owner counts as active only when found, fully loaded and online.
            return roomOwner.IsFullyLoaded && roomOwner.IsOnline;
        }

        public static int CountMembersInTeam(int teamId)
        {
            return Room.Players.Count(p => p.TeamId == teamId) + Room.ExpectedPlayers.Count(p => p.TeamId == teamId);
        }

        public static bool AllMembersFromOneTeam() 
        {
            // Only teams 0 and 1 are counted: with 2 members on team 0 and none on team 1 this is
            // true, and an empty room is also true.
            return CountMembersInTeam(0) == 0 || CountMembersInTeam(1) == 0;
        }

        public static int GetAverageRoomRank()
        {
            if (Room.Players.Count == 0) return 0;
            int sumRank = 0;
            foreach (MatchRoomPlayer player in Room.Players)
            {
                sumRank += player.Rank;
            }
            // Integer division truncates: ranks 3 and 4 give 7 / 2 = 3.
            return sumRank / Room.Players.Count;
        }


        public static int GetMaxRankInTeam() 
        {
            // The maximum starts at 0, so a missing room or an empty list returns 0.
            int maxRank = 0;
            if (Room == null) return maxRank;
            foreach (MatchRoomPlayer player in Room.Players)
            {
                if(maxRank < player.Rank) 
                {
                    maxRank = player.Rank;
                }
            }
            return maxRank;
        }

        public static int GetAverageRoomLevel()
        {
            if (Room.Players.Count == 0) return 0;
            int sumLevel = 0;
            foreach (MatchRoomPlayer player in Room.Players)
            {
                sumLevel += player.Level;
            }
            // Integer division truncates here too: levels 5 and 8 give 13 / 2 = 6.
            return sumLevel / Room.Players.Count;
        }

        public static int GetMaxLevel()
        {
            var maxLevel = 0;
            // Without a room the local player's own level is returned.
            if(Room?.Players == null) return PlayFabUserInfoCtrl.currentLevel; 
            foreach (MatchRoomPlayer player in Room.Players)
            {
                if (maxLevel < player.Level)
                {
                    maxLevel = player.Level;
                }
            }

            if (maxLevel == -1)
                return PlayFabUserInfoCtrl.currentLevel;
            return maxLevel;
        }   

        public static void InvitePlayer(string friendName, int team, Action inviteErrorCallback = null)
        {
            if (string.IsNullOrEmpty(friendName)) return;
            // The name is resolved to an id through the friend list; an unknown name ends the call
            // quietly.
            string playFabId = PlayFabFriendsCtrl.UserNameToPlayfabId(friendName);
            if (string.IsNullOrEmpty(playFabId)) return;
            // The invite is sent only when the friend shows as Online in chat; otherwise nothing
            // happens.
            if (PhotonChatCtrl.GetFriendStatus(playFabId) == ExitGames.Client.Photon.Chat.ChatUserStatus.Online)
                MatchRoomNet.InvitePlayer(playFabId, friendName, team, 0);
        }

        public static void KickAllPlayersFromGroup()
        {
            if (Room == null) return;

            // Iterates over a copy, so the loop does not depend on the list staying unchanged
            // while invites are cancelled.
            foreach (MatchRoomPlayer player in Room.ExpectedPlayers.ToArray())
            {
                KickPlayer(player.PlayFabId);
            }

            foreach (MatchRoomPlayer player in Room.Players)
            {
                // The local player is skipped and stays in the group.
                if (player.PlayFabId != PlayFabCtrl.PlayFabId)
                    KickPlayer(player.PlayFabId);
            }
        }

        public static void KickPlayer(string playFabId)
        {
            // The invite is cancelled first, even when the id matches no member.
            MatchRoomNet.CancelInvite(playFabId);
            MatchRoomPlayer player = GetPlayer(playFabId);
            if (player != null)
            {
                // Another member is kicked, while passing the local player's own id leaves the
                // group instead.
                if (player.PlayFabId != PlayFabCtrl.PlayFabId)
                    MatchRoomNet.KickPlayer(player.PlayFabId);
                else
                {
                    MatchRoomNet.LeaveGroup();
                }
            }
        }

        

        public static bool IsOthersReadyToMatch()
        {
            foreach (MatchRoomPlayer member in Room.Players)
            {
                if (member.PlayFabId == PlayFabCtrl.PlayFabId) continue;
                // A member blocks the match when not fully loaded, marked notReady, or not Online
                // in chat. Expected players are not checked, so a local player who is alone gets
                // true.
                if (!member.IsFullyLoaded || member.MemberStatus == MatchRoomPlayer.MembersStatus.notReady ||
                    PhotonChatCtrl.GetFriendStatus(member.PlayFabId) != ExitGames.Client.Photon.Chat.ChatUserStatus.Online)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
