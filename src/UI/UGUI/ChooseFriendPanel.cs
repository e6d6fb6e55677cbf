using System;
using Shared.UnityHelpers;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    /// <summary>
    /// Lists the friends who are online, and a bot entry, to invite into the match room. The
    /// choice goes to the callback given to Show with the team picked in the panel; cancelling
    /// gives no id and team -1.
    /// </summary>
    public class ChooseFriendPanel : MonoBehaviour
    {
        private const string AISlot = "AISlot";
        private const string RemoveBot = "RemoveBot";

        [SerializeField]
        private GameObject friendButtonPrefab;

        [SerializeField]
        private GameObject grid;

        /// <summary>
        /// Localization keys of the bot entry's two labels.
        /// </summary>
        [SerializeField]
        private string aiSlotLabelKey;

        [SerializeField]
        private string removeBotLabelKey;

        private int team;
        private Action<string, int> onChoose;

        /// <summary>
        /// Entry that turns on play with bots.
        /// </summary>
        public static string AISlotName()
        {
            return AISlot;
        }

        /// <summary>
        /// Entry that turns off play with bots.
        /// </summary>
        public static string RemoveBotName()
        {
            return RemoveBot;
        }

        public void Show(Action<string, int> onChooseCallback)
        {
            onChoose = onChooseCallback;
            gameObject.SetActive(true);
            FillGrid();
        }

        /// <summary>
        /// Set on the team buttons.
        /// </summary>
        public void OnChooseTeam(int newTeam)
        {
            team = newTeam;
        }

        public void OnCancel()
        {
            Close(null, -1);
        }

        private void FillGrid()
        {
            foreach (Transform child in grid.transform)
            {
                Destroy(child.gameObject);
            }

            bool playWithBots = Core.Client.MatchmakingController.PlayWithBots;
            AddButton(playWithBots ? RemoveBot : AISlot, Localization.Get(playWithBots ? removeBotLabelKey : aiSlotLabelKey));

            foreach (var friend in PlayFabFriendsCtrl.friendList)
            {
                // Status 2 is online; friends offline or in a battle cannot join.
                if (PhotonChatCtrl.GetFriendStatus(friend.FriendPlayFabId) == FriendInfoController.OnlineStatus.Online)
                {
                    AddButton(friend.FriendPlayFabId, friend.GetFriendName());
                }
            }
        }

        private void AddButton(string id, string label)
        {
            var buttonObject = UIHelper.AddChild(grid, friendButtonPrefab);
            buttonObject.GetComponentInChildren<Text>().text = label;
            buttonObject.GetComponent<Button>().onClick.AddListener(() => Close(id, team));
        }

        private void Close(string friendId, int chosenTeam)
        {
            var callback = onChoose;
            onChoose = null;
            gameObject.SetActive(false);
            callback?.Invoke(friendId, chosenTeam);
        }
    }
}
