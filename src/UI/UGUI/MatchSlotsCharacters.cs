/*
 * Keeps a row of character slots in step with the current match room's joined and expected
 * players, each shown through an instantiated observer under its slot. Room, expected-player,
 * match-state, group and panel-loaded events only set needUpdate, and LateUpdate turns that flag
 * into at most one rebuild per frame once a room exists. A rebuild collects each player id once
 * with its team, then places them. With one team, players take consecutive slots; with two teams,
 * team 0 takes even indices and the rest take odd ones. It then strips observers from the unused
 * slots and pushes the team counts to the animator and the texture scales.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.MatchGameRoom;
using JetBrains.Annotations;
using SolleTia.Matching;
using UnityEngine;
using MatchRoomController = Assets.Scripts.MatchGameRoom.MatchRoomController;
using MatchRoomNet = Assets.Scripts.MatchGameRoom.MatchRoomNet;
using PlayFabCtrl = SolleTia.BackEnd.PlayFabCtrl;
using PlayFabUserNameCtrl = SolleTia.BackEnd.PlayFabUserNameCtrl;

namespace UI.UGUI
{
    public partial class MatchSlotsCharacters : MonoBehaviour
    {
        /// <summary>
        /// Inspector order matters: in two-team layouts even indices hold team 0 and odd indices
        /// hold the other team, so ally and enemy slots must alternate to match.
        /// </summary>
        [UsedImplicitly]
        [SerializeField]
        private List<SlotInfo> slots;

        /// <summary>
        /// Cleared and refilled on every rebuild; at most one entry per id.
        /// </summary>
        private List<ShowedPlayerInfo> showedPlayersInfo;

        internal static int ANIMATOR_ALLIES_COUNT = Animator.StringToHash("allies");
        internal static int ANIMATOR_ENEMIES_COUNT = Animator.StringToHash("enemies");
        private Animator animator;

        /// <summary>
        /// Dirty flag raised by the event handlers and consumed by LateUpdate, so several events in
        /// one frame cause a single rebuild.
        /// </summary>
        public bool needUpdate;

        /// <summary>
        /// Scales used by UpdateSlotScales: 0.7 for four enemies, 0.9 for three enemies or four
        /// allies, and 1 in every other case.
        /// </summary>
        public MatchSlotsCharacters()
        {
            defaultScale = Vector3.one;
            fourEnemiesTextureScale = new Vector3(0.7f, 0.7f, 1);
            threeEnemiesTextureScale = new Vector3(.9f, .9f, 1);
            fourAlliesTextureScale = new Vector3(.9f, .9f, 1);
            showedPlayersInfo = new List<ShowedPlayerInfo>();
        }

        /// <summary>
        /// The first entry for an id wins. Joined players are added before expected ones, so an id
        /// in both lists keeps its team from Players.
        /// </summary>
        private void AddShowedPlayerInfo(string playFabId, int team)
        {
            foreach (ShowedPlayerInfo info in showedPlayersInfo)
            {
                if (info.playFabId == playFabId)
                {
                    return;
                }
            }
            showedPlayersInfo.Add(new ShowedPlayerInfo { playFabId = playFabId, team = team });
        }

        /// <summary>
        /// Returns true for zero or one entry as well, so a lone player is laid out in mono-team
        /// mode.
        /// </summary>
        private bool ShowedPlayerInfoHasOneTeam()
        {
            if (showedPlayersInfo.Count > 1)
            {
                var name = showedPlayersInfo[0].team;
                for (int i = 1; i < showedPlayersInfo.Count; i++)
                {
                    if (name != showedPlayersInfo[i].team)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Example: team 0 players A and B with team 1 player C give A→0, B→2, C→1, with counters 2
        /// and 1. Three players on one team go to slots 0, 1 and 2.
        /// </summary>
        private void UpdateSlots()
        {
            needUpdate = false;
            showedPlayersInfo.Clear();
            AddPlayersIntoSlots();
            bool monoTeam = ShowedPlayerInfoHasOneTeam();
            int index = 0;
            int t0Counter = 0;
            int t1Counter = 0;
            foreach (ShowedPlayerInfo info in showedPlayersInfo)
            {
                if (monoTeam)
                {
                    index = t0Counter;
                    t0Counter++;
                }
                else if (info.team == 0)
                {
                    index = t0Counter * 2;
                    t0Counter++;
                }
                else
                {
                    index = t1Counter * 2 + 1;
                    t1Counter++;
                }
                // A player whose index runs past the slot list gets no observer but is still
                // counted, so the animator can receive counts larger than the visible slots.
                if (index < slots.Count)
                {
                    slots[index].CreatePlayerObserver(info.playFabId, GetName(info.playFabId));
                }
            }
            // index holds the last slot computed in the loop, which the mono-team branch of
            // RemoveEmptySlots uses as its cutoff.
            RemoveEmptySlots(monoTeam, index, t0Counter, t1Counter);
            UpdateAnimatorParameters(t0Counter, t1Counter);
        }

        /// <summary>
        /// Two-team example with counters 2 and 1: even slots from 4 and odd slots from 3 lose
        /// their observers, leaving 0, 1 and 2. In mono-team mode every slot after index is
        /// cleared.
        /// </summary>
        private void RemoveEmptySlots(bool monoTeam, int index, int t0Counter, int t1Counter)
        {
            for (int i = 0; i < slots.Count; i++)
            {
                if (monoTeam)
                {
                    if (i > index)
                    {
                        slots[i].RemovePlayerObserver();
                    }
                }
                else
                {
                    if (i % 2 == 0)
                    {
                        if (i >= t0Counter * 2)
                        {
                            slots[i].RemovePlayerObserver();
                        }
                    }
                    else
                    {
                        if (i >= t1Counter * 2 + 1)
                        {
                            slots[i].RemovePlayerObserver();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Team 0's count drives the allies parameter and the other team's count drives enemies. In
        /// mono-team mode everyone is counted in t0Counter, so enemies is 0.
        /// </summary>
        private void UpdateAnimatorParameters(int alliesCount, int enemiesCount)
        {
            animator.SetInteger(ANIMATOR_ALLIES_COUNT, alliesCount);
            animator.SetInteger(ANIMATOR_ENEMIES_COUNT, enemiesCount);

            UpdateSlotScales(alliesCount, enemiesCount);
        }

        private void AddPlayersIntoSlots()
        {
            foreach (MatchRoomPlayer player in MatchRoomController.Room.Players)
            {
                AddShowedPlayerInfo(player.PlayFabId, player.TeamId);
            }
            foreach (MatchRoomPlayer expectedPlayer in MatchRoomController.Room.ExpectedPlayers)
            {
                AddShowedPlayerInfo(expectedPlayer.PlayFabId, expectedPlayer.TeamId);
            }
        }

        /// <summary>
        /// Shows a masked placeholder whenever MatchRoomController has no player record for the id.
        /// </summary>
        private string GetName(string playFabId)
        {
            MatchRoomPlayer matchPlayer = MatchRoomController.GetPlayer(playFabId);
            if (matchPlayer == null)
            {
                return "*****";
            }
            else
            {
                return matchPlayer.Name;
            }
        }

        /// <summary>
        /// Ally slots shrink only at exactly four allies. Enemy slots pick a scale for four, three
        /// or any other count. Player slots are never rescaled.
        /// </summary>
        private void UpdateSlotScales(int alliesCount, int enemiesCount)
        {
            slots.Where(slot => slot.AllySlot)
                .ToList()
                .ForEach(slot =>
                    slot.SetTextureScale(alliesCount == 4
                        ? fourAlliesTextureScale
                        : defaultScale));

            Vector3 enemiesScale = enemiesCount == 4
                ? fourEnemiesTextureScale
                : (enemiesCount == 3
                    ? threeEnemiesTextureScale
                    : defaultScale);

            slots.Where(slot => slot.EnemySlot)
                .ToList()
                .ForEach(slot => slot.SetTextureScale(enemiesScale));
        }

        [System.Serializable]
        public class SlotInfo
        {
            [SerializeField]
            private Transform slot;
            [SerializeField]
            private MatchSlotsCharacterUIHandler handlerPrefab;

            [SerializeField]
            private CharacterSlotTeamRelation teamRelation;

            private string playFabId;
            private MatchSlotsCharacterUIHandler handler;

            public bool IsFree
            {
                get { return string.IsNullOrEmpty(playFabId); }
            }

            public string PlayFabId
            {
                get { return playFabId; }
            }

            public bool AllySlot
            {
                get { return teamRelation == CharacterSlotTeamRelation.Ally; }
            }

            public bool EnemySlot
            {
                get { return teamRelation == CharacterSlotTeamRelation.Enemy; }
            }

            public bool PlayerSlot
            {
                get { return teamRelation == CharacterSlotTeamRelation.Player; }
            }

            /// <summary>
            /// Returns early for the same id, so repeated rebuilds keep existing objects. A
            /// different id destroys the old observer before creating the new one.
            /// </summary>
            public void CreatePlayerObserver(string newPlayFabId, string name)
            {
                if (PlayFabId == newPlayFabId)
                {
                    return;
                }
                RemovePlayerObserver();
                GameObject newObserver = UIHelper.AddChild(slot.gameObject, handlerPrefab.gameObject);
                handler = newObserver.GetComponent<MatchSlotsCharacterUIHandler>();
                handler.ObservePlayer(newPlayFabId, name);
                playFabId = newPlayFabId;
            }

            /// <summary>
            /// Does nothing until an observer with a texture object exists.
            /// </summary>
            public void SetTextureScale(Vector3 scale)
            {
                if (handler != null && handler.TextureObject != null)
                {
                    handler.TextureObject.transform.localScale = scale;
                }
            }

            /// <summary>
            /// Clearing the id makes IsFree true and lets a later CreatePlayerObserver with the old
            /// id recreate the observer.
            /// </summary>
            public void RemovePlayerObserver()
            {
                if (handler == null)
                {
                    return;
                }
                Destroy(handler.gameObject);
                handler = null;
                playFabId = string.Empty;
            }

            public void UpdatePlayerName(string newName)
            {
                if (!string.IsNullOrEmpty(newName))
                {
                    handler.UpdatePlayerName(newName);
                }
            }
        }

        public enum CharacterSlotTeamRelation
        {
            Ally,
            Enemy,
            Player,
        }

        private struct ShowedPlayerInfo
        {
            public string playFabId;
            public int team;
        }

        /// <summary>
        /// Every subscription here has a matching removal in OnDestroy.
        /// </summary>
        private void Awake()
        {
            MatchRoom.OnPlayersListChanged += this.OnPlayersInRoomChanged;
            MatchRoom.OnExpectedPlayersListChanged += this.OnPlayersInRoomChanged;
            PhotonMatchCtrl.onStateChanged += this.OnMatchStateChanged;
            MatchRoomNet.OnGroupStateChanged += this.OnGroupChanged;

            PlayFabUserNameCtrl.onChangeName += this.OnChangeNameHandler;
            MatchGamePanel.OnMatchGamePanelLoaded += OnMatchGamePanelLoaded;

            animator = GetComponent<Animator>();
        }
        
        private void OnPlayersInRoomChanged()
        {
            needUpdate = true;
        }
        
        private void OnMatchGamePanelLoaded()
        {
            needUpdate = true;
        }

        /// <summary>
        /// Without a room the flag stays set, so the rebuild happens on the first frame a room
        /// appears.
        /// </summary>
        private void LateUpdate()
        {
            if (MatchRoomController.Room == null)
            {
                return;
            }
            if (needUpdate)
            {
                UpdateSlots();
            }
        }
        
        /// <summary>
        /// Forces an initial rebuild even if no event has fired yet.
        /// </summary>
        private void Start()
        {
            needUpdate = true;
        }

        private void OnDestroy()
        {
            MatchRoom.OnPlayersListChanged -= this.OnPlayersInRoomChanged;
            MatchRoom.OnExpectedPlayersListChanged -= this.OnPlayersInRoomChanged;
            PhotonMatchCtrl.onStateChanged -= this.OnMatchStateChanged;
            MatchRoomNet.OnGroupStateChanged -= this.OnGroupChanged;

            PlayFabUserNameCtrl.onChangeName -= this.OnChangeNameHandler;
            MatchGamePanel.OnMatchGamePanelLoaded -= OnMatchGamePanelLoaded;
        }

        private void OnMatchStateChanged(PhotonMatchCtrl.State state)
        {
            needUpdate = true;
        }

        private void OnGroupChanged()
        {
            needUpdate = true;
        }

        /// <summary>
        /// Only the slot showing the local PlayFab id is renamed, and the search stops at the first
        /// match.
        /// </summary>
        private void OnChangeNameHandler(string playerName)
        {
            foreach (SlotInfo slot in slots)
            {
                if (slot.PlayFabId == PlayFabCtrl.PlayFabId)
                {
                    slot.UpdatePlayerName(playerName);
                    break;
                }
            }
        }

        /// <summary>
        /// Like LateUpdate, this only rebuilds while a room exists; otherwise the rebuild waits for LateUpdate.
        /// </summary>
        private void OnEnable()
        {
            // With no room the deferred flag is used instead, because UpdateSlots reads
            // MatchRoomController.Room.
            if (MatchRoomController.Room == null)
            {
                needUpdate = true;
                return;
            }
            UpdateSlots();
        }
    }
}
