/*
 * Holds one match-room member's id, name, status, team, level, rank and equipment, filled from
 * integer-coded server values. The constructor and UpdatePlayerInfo cast integers straight into
 * MembersStatus. UpdatePlayerInfo routes status through ChangeMemberStatus, which raises a static
 * event shared by every instance only when the value actually differs. UpdatePlayerInfo then sets
 * IsNeedUpdateVisual so a view can redraw; nothing in this class clears it.
 */
using UnityEngine;
using SolleTia.BackEnd;
using System;

namespace Assets.Scripts.MatchGameRoom
{

    [Serializable]
    public class MatchRoomPlayer
    {
        /// <summary>
        /// Integers map to these values by position: 0 is notReady, 1 ready and 2 LeaveParty.
        /// Reordering the members changes what each server value means.
        /// </summary>
        public enum MembersStatus
        {
            notReady,
            ready,
            LeaveParty,
        }

        [SerializeField] string name;
        [SerializeField] MembersStatus memberStatus;
        [SerializeField] int teamId;
        [SerializeField] string playFabId;
        public string PlayFabId
        {
            get
            {
                return playFabId;
            }
        }
        public int Level { get; private set; }
        public Equipment Equipment { get; private set; }

        public static event Action<string, MembersStatus> OnMemberStatusChanged;

        public string Name
        {
            get
            {
                return name;
            }

            private set
            {
                name = value;
            }
        }

        public MembersStatus MemberStatus
        {
            get
            {
                return memberStatus;
            }

            private set
            {
                memberStatus = value;
            }
        }



        public int TeamId
        {
            get
            {
                return teamId;
            }

            private set
            {
                teamId = value;
            }
        }

        public bool IsNeedUpdateVisual { get; set; }

        public int Rank { get; set; }

        public MatchRoomPlayer(string playFabId, Equipment equipment, string name, int memberStatus, int teamId, int level)
        {
            this.playFabId = playFabId;

            Equipment = equipment;
            // A null or empty name is replaced by the name the friends controller derives from the
            // id. That way Name is set even when the server sends none.
            if (string.IsNullOrEmpty(name))
            {
                name = PlayFabFriendsCtrl.PlayFabIdToUserName(playFabId);
            }
            Name = name;
            MemberStatus = (MembersStatus)memberStatus;
            TeamId = teamId;
            Level = level;
        }

        public void UpdatePlayerInfo(Equipment equipment, string name, int memberStatus, int teamId, int rank, int level)
        {
            // Null equipment and empty names are ignored, so a partial update keeps the earlier
            // values. Status, team and rank are always overwritten.
            if (equipment != null)
            {
                Equipment = equipment;
            }
            if (!string.IsNullOrEmpty(name))
            {
                Name = name;
            }
            ChangeMemberStatus(memberStatus);
            TeamId = teamId;
            Rank = rank;
            // For the local player the passed level is ignored in favour of the local user-info
            // value: an update carrying level 3 leaves Level at 4 if currentLevel is 4.
            if(PlayFabId == PlayFabCtrl.PlayFabId)
            {
                Level = PlayFabUserInfoCtrl.currentLevel;
            }
            else
            {
                Level = level;
            }
            IsNeedUpdateVisual = true;
        }

        public void ChangeMemberStatus(int newStatus)
        {
            MembersStatus status = (MembersStatus)newStatus;
            // Comparing first means repeated updates with the same status, such as ready then
            // ready, raise no event.
            if (MemberStatus != status)
            {
                MemberStatus = status;

                if (OnMemberStatusChanged != null)
                    OnMemberStatusChanged(PlayFabId, status);
            }
        }

        public bool IsFullyLoaded
        {
            get
            {
                // True only when equipment, name and id are all present; the constructor accepts a
                // null Equipment.
                return Equipment != null && !string.IsNullOrEmpty(Name) && !string.IsNullOrEmpty(PlayFabId);
            }
        }

        public bool IsOnline
        {
            get
            {
                // Any friend status other than Offline counts as online.
                return PhotonChatCtrl.GetFriendStatus(PlayFabId) != ExitGames.Client.Photon.Chat.ChatUserStatus.Offline;
            }
        }


    }

}
