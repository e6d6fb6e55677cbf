/*
 * Fills one player row of the result screen from a UserData record and an InGameUserModel, then
 * keeps the kill and death labels current by listening to that record's change events. Load is the
 * entry point: it moves the event subscriptions to the new record, sets the labels, the
 * best-player marker, the equipment grid and a freshly created rank badge, and tints the row for
 * the local player. Hide undoes the per-load parts (equipment and badge) and raises OnNeedRelease
 * so the holder can take the row back. The subscriptions to the last loaded record are dropped in
 * OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UI.UGUI;

using Assets.Scripts.UI.Extensions;
using Assets.Scripts.UI.Patterns;

using Assets.Scripts.UI.Common;
using Core;
using Core.Shared.GameLogic.GameModes.UsersData;
using Shared.Models;
using System.Diagnostics.Contracts;

namespace Assets.Scripts.UI.ResultScreen
{
    public class UIPlayerStatsHandler : MonoBehaviour, IAutoReleasable<UIPlayerStatsHandler>
    {
        protected const string ANIM_STATS = "stats";

        [SerializeField]
        UnityEngine.UI.Text nameLabel;
        [SerializeField]
        UnityEngine.UI.Text killsPlayers;
        [SerializeField]
        UnityEngine.UI.Text killsMonsters;
        [SerializeField]
        UnityEngine.UI.Text death;

        [SerializeField]
        UnityEngine.UI.Text capturedWater;

        [SerializeField]
        UnityEngine.UI.Image team_bkt;

        [SerializeField]
        UIEquipment equipGrid;
        [SerializeField]
        UnityEngine.UI.Image backSprite;

        [SerializeField]
        UnityEngine.Transform rankPos;
        [SerializeField]
        UIRankHandler rankPrefab;
        [SerializeField]
        UnityEngine.UI.Text rankLabel;

        [SerializeField]
        protected GameObject bestPlayerUIHolder;

        [SerializeField]
        protected UIActionButtons actionButtonsPanel;

        /// <summary>
        /// Alpha given to backSprite only on the local player's row, set in Load.
        /// </summary>
        [SerializeField]
        float currentPlayerBackAlpha = 0.4f;

        [SerializeField]
        Color localPlayerNameColor;

        /// <summary>
        /// Raised by Hide after the badge is destroyed, so the holder of the row knows it can reuse
        /// it.
        /// </summary>
        public event System.Action<UIPlayerStatsHandler> OnNeedRelease;

        /// <summary>
        /// Badge created by Load under rankPos and destroyed by Hide; stays null when rankPrefab or
        /// rankPos is not assigned.
        /// </summary>
        private UIRankHandler rank;

        /// <summary>
        /// Writes the three counters from a full record. Any exception while reading stat or
        /// writing the labels hides the whole row instead of showing partial numbers.
        /// </summary>
        void UpdateStatistic(UserData stat)
        {
            try
            {
                killsPlayers.text = stat.PlayersKills.ToString();
                killsMonsters.text = stat.OtherKills.ToString();
                death.text = stat.Death.ToString();
            }
            catch    //like spectator
            {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Copied from playerInfo in Load; used to detect the local player and to look the user up
        /// again in OnTapPlayerName.
        /// </summary>
        public short UniqueId { get; private set; }
        UserData playerStatistic;

        public void Load(UserData stat, InGameUserModel playerInfo)
        {
            // A null record only logs an error and returns, so the row keeps whatever it showed
            // before, including the old UniqueId and subscriptions.
            if (stat == null)
            {
                Core.Debug.LogErrorUI("UserData stats is null!");
                return;
            }

            if (playerStatistic != null)
            {
                playerStatistic.OnDeathCountChanged -= OnDeathCountChanged;
                playerStatistic.OnKillsCountChanged -= OnKillsCountChanged;
            }

            this.playerStatistic = stat;

            UniqueId = playerInfo.UniqueId;
            
            var name = playerInfo.UserName;

            nameLabel.text = name;
            // Renames the GameObject after the player as well, which makes the row identifiable in
            // the hierarchy.
            this.name = name;

            // Handlers from an earlier Load are removed above, so a reused row only follows the
            // current UserData. OnDestroy unsubscribes the last ones.
            stat.OnDeathCountChanged += OnDeathCountChanged;
            stat.OnKillsCountChanged += OnKillsCountChanged;

            if (actionButtonsPanel != null)
            {
                actionButtonsPanel.Initialize(playerInfo);
            }

            var bestPlayer = Core.Client.UsersDataContainer.IsUserBestPlayer(stat.UniqueId);
            // The best-player marker needs both conditions: this user is the best player and the
            // game is on the finish board.
            bestPlayerUIHolder.SetActive(bestPlayer && GameState.IsFinishBoardState());

            UpdateStatistic(stat);

            // If reading the selected character's upgrades throws, for example when the lookup by
            // SelectedCharacter fails, the error is logged and the grid is filled with the
            // equipment alone and null upgrades.
            try
            {
                equipGrid.Initialize(playerInfo.GetCurrentEquipment(), playerInfo.InGameCharacters[playerInfo.SelectedCharacter].PlayerUpgrades);
            }
            catch (Exception e)
            {
                Core.Debug.LogError("Error = " + e);

                equipGrid.Initialize(playerInfo.GetCurrentEquipment(), null);
            }

            // The badge is built only when both prefab and anchor are set; rankLabel is then
            // written, so it must be assigned too.
            if(rankPrefab != null && rankPos != null)
            {
                var playerRank = playerInfo.PlayerRank;

                rank = rankPos.gameObject.AddChild(rankPrefab);
                rank.SetRank(playerRank);
                rank.SetCharacterType(playerInfo.SelectedCharacter);
                rankLabel.text = UIRankTools.RankToString(playerRank, true);
            }

            // Only the local player's row gets the stronger background alpha and the highlight
            // name color; other rows keep the prefab values.
            if (this.UniqueId == Client.Game.Data.Users.GetCurrent().InGameUserModel.UniqueId)
            {
                backSprite.SetAlpha(currentPlayerBackAlpha);
                nameLabel.color = localPlayerNameColor;
            }
        }

        /// <summary>
        /// The uniqueId argument is ignored because the handler is attached only to this row's own
        /// UserData.
        /// </summary>
        void OnKillsCountChanged(short uniqueId, int playerKills, int otherKills)
        {
            killsPlayers.text = playerKills.ToString();
            killsMonsters.text = otherKills.ToString();
        }

        void OnDeathCountChanged(short uniqueId, int count)
        {
            death.text = count.ToString();
        }
        
        public void ShowTeamBkt(bool show, float height = 0f)
        {
        }

        /// <summary>
        /// Width of the background rect in pixels, truncated to int on read; the setter keeps the
        /// current height.
        /// </summary>
        public int BackWidth
        {
            get { return (int) backSprite.rectTransform.sizeDelta.x; }
            set
            {
                backSprite.rectTransform.sizeDelta = new Vector2(value, backSprite.rectTransform.sizeDelta.y);
            }
        }

        /// <summary>
        /// Clears the per-load visuals before raising OnNeedRelease, so a reused row starts without
        /// a stale badge.
        /// </summary>
        public void Hide()
        {
            equipGrid.Hide();
            if (rank != null)
            {
                Destroy(rank.gameObject);
                rank = null;
            }
            OnNeedRelease.SafeInvoke(this);
        }

        public void ShowEquip(bool value)
        {
            // The Animator flag is the inverse of value: passing true clears "stats", which shows
            // the equipment.
            GetComponent<Animator>().SetBool(ANIM_STATS, !value);
        }

        public void OnTapPlayerName()
        {
            // Bots and players without a selected character open nothing; otherwise the info panel
            // gets the shown name and the character id.
            var user = Client.Game.Data.Users.GetUser(UniqueId);
            InGameUserModel player = user.InGameUserModel;
            if (player == null || player.IsBotByDefault)
            {
                return;
            }

            string playerCharacter = player.SelectedCharacter;

            if (!string.IsNullOrEmpty(playerCharacter))
            {
                UIBattleManager.Instance.Panels.ShowUserInfoPanel(nameLabel.text, playerCharacter);
            }
        }

        /// <summary>
        /// Drops the subscriptions made by the last Load so the UserData no longer calls into a
        /// destroyed row.
        /// </summary>
        void OnDestroy()
        {
            if(playerStatistic != null)
            {
                playerStatistic.OnDeathCountChanged -= OnDeathCountChanged;
                playerStatistic.OnKillsCountChanged -= OnKillsCountChanged;
            }
        }
    }
}
