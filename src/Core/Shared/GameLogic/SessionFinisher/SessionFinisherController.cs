/*
 * Turns end-of-match state received on the client into results UI, analytics and events. The
 * initial snapshot carries the winning team, the finished flag and the full results list. Later
 * updates start with a mask byte and resend results only when bit 1 is set. Parsed entries go into
 * gameResults, which the GetGranted queries search by the current user's UniqueId. The first
 * non-empty results seen with a current user present count a battle and build the finish panel,
 * and isGameResultSetted keeps that from repeating.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Networking;
using Assets.Scripts.UI.ResultScreen;
using System;
using JetBrains.Annotations;
using Assets.Scripts.UI.Common;
using static Core.Client;
using Core.GameLogic.SessionFinisher;
using Core.Metrica;
using UnityEngine;
using Assets.Scripts.UI.Patterns;
using SolleTia.BackEnd;
using Shared.UnityHelpers;
using UI.ResultScreen;
using UI.UGUI;
using UI.UGUI.Offers;

namespace Core.Shared.GameLogic.SessionFinisher
{
    public class SessionFinisherController : NetworkBehaviour
    {
        private static global::Core.Shared.GameLogic.DataContainers.GameDataContainer Data => global::Core.Client.Game.Data;
        private static global::Core.Sounds.SoundEffectsFactory SoundFactory => global::Core.Client.Game.SoundFactory;

        private bool isGameFinished;
        private Team teamOfWinners;
        private const float TimeToSendOnCache = 2f;

        public Action<Team> OnGameFinished;
        public Action<Team> OnBeforeGameFinished;
        public Action<Team> OnTeamGoingToLoose;
        public Action OnBonusIssue;
        
        
        /// <summary>
        /// The Game Results
        /// </summary>
        private List<FinishGameData> gameResults = new List<FinishGameData>();


        public bool IsGameFinished
        {
            get { return isGameFinished; }

            // Setting true raises OnGameFinished each time, even if the flag was already true.
            set
            {
                isGameFinished = value;
                if (value)
                    OnGameFinished?.Invoke(teamOfWinners);

                // IsGameWinned reads teamOfWinners, so callers assign the winners before this
                // setter, as OnDeserialize and RpcSyncFinishState do.
                RateUs.RateUsManager.WinGame = IsGameWinned;
            }
        }

        /// <summary>
        /// Gets all levels granted to the current user during this game
        /// </summary>
        public List<int> GetGrantedLevels()
        {
            // Collects the level keys from every entry that matches the current user.
            List<int> grantedLevels = new List<int>();
            foreach (FinishGameData finishGameData in gameResults)
                if (finishGameData.UniqueId == Data.Users.GetCurrent().InGameUserModel.UniqueId)
                {
                    foreach (int i in finishGameData.GrantedItems.Keys)
                        grantedLevels.Add(i);
                }

            return grantedLevels;
        }

        /// <summary>
        /// Gets the items granted in game for the current user.
        /// if (level == null) - returns all items granted in game
        /// if (level != null) - returns only items granted on exact level
        /// </summary>
        public string[] GetGrantedItems(int? level = null)
        {
            // With no level, all arrays are concatenated in key order. A level that is absent
            // returns null. If no entry matches the current user, an error is logged and null is
            // returned.
            foreach (FinishGameData finishGameData in gameResults)
                if (finishGameData.UniqueId == Data.Users.GetCurrent().InGameUserModel.UniqueId)
                {
                    if (!level.HasValue)
                    {
                        List<string> grantedItems = new List<string>();
                        foreach (int i in finishGameData.GrantedItems.Keys)
                            grantedItems.AddRange(finishGameData.GrantedItems[i]);
                        return grantedItems.ToArray();
                    }
                    else
                        return finishGameData.GrantedItems.ContainsKey(level.Value) ? finishGameData.GrantedItems[level.Value] : null;
                }

            Debug.LogError("Error while trying to get users granted items!!!");
            return null;
        }

        public string[] GetAdditionalGrantedItems()
        {
             foreach (FinishGameData finishGameData in gameResults)
                if (finishGameData.UniqueId == Data.Users.GetCurrent().InGameUserModel.UniqueId)
                {
                    return finishGameData.AdditionalItems;
                }
             Debug.LogError("Error while trying to get users additional granted items!!!");
             return null;
        }

        /// <summary>
        /// Notifies the OnTeamGoingToLoose event when the team can no longer win the game
        /// </summary>
        public void SetTeamGoingToLooseState(Team loosingTeam)
        {
            OnTeamGoingToLoose?.Invoke(loosingTeam);
        }

        public void SetDirty(byte bit)
        {
            // Records the bit in networkMask and also marks it dirty in UNET's own bit set.
            networkMask |= bit;
            SetDirtyBit(bit);
        }

        private bool IsBitSerialized(byte bit, byte mask)
        {
            // Example: mask 3 with bit 1 gives 1, so true; mask 2 with bit 1 gives 0, so false.
            return (mask & bit) != 0;
        }


        public bool IsGameWinned
        {
            get
            {
                if (Data.Users.GetCurrent() == null)
                {
                    Debug.Log("Can't find user on finish game! Probably you work on spectator?");
                    // With no current user, as when spectating, the game counts as won.
                    return true;
                }
                return teamOfWinners.Equals(Data.Users.GetCurrent().InGameUserModel.Team);
            }
        }

        private const byte FinishGameSerializationByte = 1;

        private byte networkMask;
        private bool isGameResultSetted;

        public override void OnDeserialize(NetworkReader reader, bool isInitialState)
        {
            if (isInitialState)
            {
                SoundFactory.GetCommentator().UnsubscribeOnLoose();
                SoundFactory.GetCommentator().SubscribeToLoose();
                // Clears the static received-type list so bonus currency from this match is
                // reported afresh.
                FinishGameBonusesContainer.ResetReceived();

                // Read order is winners byte, finished flag, then the results block, matching the
                // server's write order.
                teamOfWinners = (Team)reader.ReadByte();
                // The old value is captured so the finished status and FinishGame run only on a
                // false-to-true change; the setter raises OnGameFinished regardless.
                var oldFinish = IsGameFinished;
                IsGameFinished = reader.ReadBoolean();
                DeserializeFinishGameInfo(reader);

                if (!oldFinish && IsGameFinished)
                {
                    StatusManager.SetStatus(ClientStatusType.StateGameFinished);
                    FinishGameControl.FinishGame(teamOfWinners);
                }

                return;
            }

            // Delta updates carry the mask byte first, and results follow only when bit 1 is set.
            var network = reader.ReadByte();
            if (IsBitSerialized(FinishGameSerializationByte, network))
            {
                DeserializeFinishGameInfo(reader);
            }
        }

        private void DeserializeFinishGameInfo(NetworkReader reader)
        {
            // Each results block replaces the list rather than adding to it.
            gameResults.Clear();

            var count = reader.ReadInt32();
            // Computed before reading. An empty block does not set the result flag, so a later
            // non-empty block can still trigger the panel. Example: first block with 5 entries and
            // a current user gives true; any block after that gives false.
            var battleCountNeedToIncrement = count > 0 && !isGameResultSetted && Data.Users.GetCurrent() != null;
            if (battleCountNeedToIncrement)
            {
                Core.Metrica.Metrica.IncrementBattleCount();
            }

            for (var i = 0; i < count; i++)
            {
                var uid = reader.ReadInt16();
                var oldRank = reader.ReadInt32();
                var newRank = reader.ReadInt32();
                var winStreak = reader.ReadInt32();
                var chipsCount = reader.ReadInt32();
                var mmrPos = reader.ReadInt32();
                var grantedItems = SerializationHelper.DeserializeDictionary(reader);
                var additionalItems = SerializationHelper.DeserializeStrings(reader);
                var levelUp = reader.ReadBoolean();
                var rankedGame = reader.ReadBoolean();
                var finishGameBonuses = new FinishGameBonusesContainer();
                finishGameBonuses.Deserialize(reader);

                // Taken only from the current user's entry.
                if (Data.Users.GetCurrent() != null && uid == Data.Users.GetCurrent().InGameUserModel.UniqueId)
                    RateUs.RateUsManager.BestPlayer = finishGameBonuses.ContainsBestPlayerBonus;

                // Every entry is kept, not just the current user's, so the kick check below sees
                // all players.
                gameResults.Add(new FinishGameData(uid, oldRank, newRank, winStreak, chipsCount, mmrPos, grantedItems, additionalItems, levelUp, finishGameBonuses, rankedGame));
            }

            if (battleCountNeedToIncrement)
            {
                Assets.Scripts.MatchGameRoom.MatchRoomNet.TryKickDisconnectedPlayersOnFinishGame(gameResults);
                // FirstOrDefault yields null when the current user is not in the results, and
                // SetFinishGamePanel then returns at once.
                SetFinishGamePanel(gameResults.FirstOrDefault(e => e.UniqueId.Equals(Data.Users.GetCurrent().InGameUserModel.UniqueId)));
                isGameResultSetted = true;
            }
        }

        private void SetFinishGamePanel(FinishGameData finishGameData)
        {
            if (finishGameData == null) return;
            // The tutorial event is sent only while the match-count statistic is below 1.
            if (PlayFabUserInfoCtrl.GetStatistic(PlayFabUserInfoCtrl.STAT_CODE_MATCH_COUNT) < 1)
            {
                Core.Metrica.Metrica.ReportEventTutorial("11_battle_finished");
            }

            if (finishGameData.LevelUp)
            {
                Core.Metrica.Metrica.ReportEventLevelUp(PlayFabUserInfoCtrl.currentLevel + 1 + 1);
            }
            

            // These profile, inventory and offer refreshes are queued through WindowManager rather
            // than run inline.
            WindowManager.AddFrontendAction(() =>
            {
                PlayFabUserInfoCtrl.UpdateUserInfo();
                PlayFabInventoryCtrl.UpdateInventory();
                Debug.Log("Inventory updated!");
                PlayFabOffersCtrl.UpdateOffers();
            });

            // The IsPanelSetted guard fills the results panel only once.
            if (UIBattleManager.Instance.Panels.FinishGameResultsMainPanel.IsPanelSetted == false)
            {
                UIBattleManager.Instance.Panels.FinishGameResultsMainPanel.SetPanel(finishGameData.IsRankedGame);
                UIBattleManager.Instance.Panels.FinishGameResultsMainPanel.SetFinishGameRank(finishGameData);
                UINewLevelItems.ClearUsedLevels();

                // Bonuses are registered before OnBonusIssue fires, so subscribers can read them.
                FinishGameInfoContainer.RegisterBonuses(finishGameData.FinishGameBonuses, finishGameData.LevelUp);
                FinishGameInfoContainer.LevelUpFopShowPopup = finishGameData.LevelUp;
                OnBonusIssue?.Invoke();
                // Uses the clamped TotalExperience, with 3 passed as the duration argument.
                UIBattleManager.Instance.Panels.FinishGameResultsMainPanel.GetPlayerProgressPanel().AddExperienceProgress(finishGameData.FinishGameBonuses.TotalExperience, 3f);

                // The chips roadmap is shown only when the current level has reached the maximum.
                if (PlayFabUserInfoCtrl.currentLevel >= PlayFabUserInfoCtrl.maxLevel)
                    UIBattleManager.Instance.Panels.FinishGameResultsMainPanel.GetPlayerProgressPanel().ShowChipsRoadmap(finishGameData.ChipsExpCount);
            }
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            SoundFactory.GetCommentator().UnsubscribeOnLoose();
        }

        [ClientRpc]
        public void RpcSyncFinishState(Team winners)
        {
            // Winners are set before the flag so the setter's event and IsGameWinned see the new
            // team. Unlike OnDeserialize, this path has no change check, so the status and
            // FinishGame run on every call.
            teamOfWinners = winners;
            IsGameFinished = true;

            StatusManager.SetStatus(ClientStatusType.StateGameFinished);
            FinishGameControl.FinishGame(teamOfWinners);
        }

        #region Network

        /// <summary>
        /// Reads the team as a 32-bit int and ignores the call when no client is active.
        /// </summary>
        protected static void InvokeRpcRpcSyncFinishState(NetworkBehaviour obj, NetworkReader reader)
        {
            if (!NetworkClient.active)
            {
                Debug.LogError("RPC RpcSyncFinishState called on server.");
                return;
            }
            ((SessionFinisherController)obj).RpcSyncFinishState((Team)reader.ReadInt32());
        }

        static int kRpcRpcSyncFinishState = 990269658;
        static SessionFinisherController()
        {
            // Registering the handler in the static constructor puts it in place before any
            // instance can receive the RPC.
            NetworkBehaviour.RegisterRpcDelegate(typeof(SessionFinisherController), kRpcRpcSyncFinishState, InvokeRpcRpcSyncFinishState);
            NetworkCRC.RegisterBehaviour("SessionFinisherController", 0);
        }

        #endregion Network
    }
}
