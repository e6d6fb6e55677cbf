/*
 * Hosts the lobby slots prefab and handles the group buttons. Awake instantiates the slots as a
 * child. OnInviteFriend opens the friend chooser and either invites the chosen player to a team or
 * toggles bot play. OnLeaveGroup leaves the group through the network layer and the match buttons
 * controller.
 */
using Assets.Scripts.MatchGameRoom;
using JetBrains.Annotations;
using UnityEngine;
using Assets.Scripts.UI.Common;

namespace UI.UGUI
{
    public class MatchSlotsHolder : MonoBehaviour
    {
        [SerializeField] private GameObject matchSlotsPrefab;

        private MatchSlotsCharacters matchSlots;
        
        public void OnInviteFriend()
        {
            // The chooser returns a friend id and a team; a negative team or an empty id is
            // ignored.
            WindowManager.GetWindow<ChooseFriendPanel>().Show((string friendId, int team) =>
            {
                if (team < 0 || string.IsNullOrEmpty(friendId))
                {
                    return;
                }

                // Choosing the AI-slot entry or the remove-bot entry flips the same PlayWithBots
                // flag, then refreshes the match buttons.
                if (friendId != ChooseFriendPanel.AISlotName() && friendId != ChooseFriendPanel.RemoveBotName())
                {
                    var size = MatchRoomController.IsCustomGame ? 3 : 3;
                    // The invite is sent only while the team has fewer than 3 members; with a full
                    // team the choice is dropped without feedback. The friend id is converted to a
                    // user name before inviting.
                    if (MatchRoomController.CountMembersInTeam(team) < size)
                    {
                        MatchRoomController.InvitePlayer(SolleTia.BackEnd.PlayFabFriendsCtrl.PlayFabIdToUserName(friendId), team, null);
                    }
                }
                else
                {
                    Core.Client.MatchmakingController.PlayWithBots = !Core.Client.MatchmakingController.PlayWithBots;
                    MatchButtonController.Instance.UpdateMatchButtons();
                }
            });
        }

        public void OnLeaveGroup()
        {
            MatchRoomNet.LeaveGroup();
            MatchButtonController.DisableMatchGroupFromLeave();
        }

        private void CreateSlots()
        {
            // Destroys a previous slots instance first so only one exists under this holder.
            if (matchSlots?.gameObject != null)
            {
                Destroy(matchSlots.gameObject);
            }
            var matchSlotsGo = gameObject.AddChild(matchSlotsPrefab);
            matchSlots = matchSlotsGo.GetComponent<MatchSlotsCharacters>();
        }
        [UsedImplicitly]
        private void Awake()
        {
            CreateSlots();
        }
    }
}
