/*
 * Drives which lobby buttons are shown and clickable for starting a match, both for a room master
 * and for a member of someone else's room. Awake stores the single Instance and subscribes to
 * room, network, character and panel events. After a short delay it unlocks button updates, and
 * from then on each event leads into UpdateMatchButtonsWithCharacter, which hides every button,
 * shows the ones the role needs and writes one on/off state to the MatchButtons group. Starting a
 * match or marking ready first runs the equipment checks, which may open a warning window or an
 * auto-equip tool and resume through a callback. The static leaveInProgress flag and the nullable
 * local member status are shared between these paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.MatchGameRoom;
using ClientMigration.PunishSystem;
using Core;
using static Core.Client;
using Core.LoadTestBots;
using Core.Matchmaking;
using Core.Metrica;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;
using Debug = Core.Debug;
using MatchTypeHandler = Core.MatchTypeHandler;

namespace UI.UGUI
{
    /// <summary>
    /// Контролирует активность кнопок специфичных для поиска матча
    /// </summary>

    public class MatchButtonController : MonoBehaviour
    {
        /// <summary>
        /// Delay before the first button update after Awake. Until it elapses canUpdateButtons
        /// stays false, and every update switches the match group off.
        /// </summary>
        private const float BUTTONS_INITIAL_DELAY = 0.222f;
        /// <summary>
        /// Seconds of frame time the safe timer must reach before the disconnect button is turned
        /// back on in the combat tutorial flow.
        /// </summary>
        private const float DISCONNECT_BUTTON_SAFE_ENABLE_DELAY = 66f;
        /// <summary>
        /// Null means the timer is stopped. PrepareForCombatTutorial starts it at zero and Update
        /// advances it.
        /// </summary>
        private float? disconnectButtonSafeTimer;

        /// <summary>
        /// Set in Awake to the last created controller. ShowConnectionWindow and
        /// ForceSetNotReadyStatus go through it, so Awake must have run before they are called.
        /// </summary>
        public static MatchButtonController Instance;


        public static float MatchFindingStartTime;
        
        [SerializeField] private InteractiveButtonHandler matchButton;
        [SerializeField] private InteractiveButtonHandler botButton;
        [SerializeField] private InteractiveButtonHandler startButton;
        [SerializeField] private InteractiveButtonHandler readyButton;
        [SerializeField] private InteractiveButtonHandler notReadyButton;
        [SerializeField] private InteractiveButtonHandler inviteButton;
        [SerializeField] private InteractiveButtonHandler leaveButton;
        [SerializeField] private Text collectChipsNotification;
        [SerializeField] private CurrentBanText banText;
        [SerializeField] private Text matchBanLabel;
        [SerializeField] private MatchTypeUISelector mapSelector;
        [SerializeField] private GameObject loadingObject;
        
        /// <summary>
        /// Holds OnMatchingPanelClosed only after the safe timer has fired. OnAbortMatch invokes
        /// it, and the handler removes itself, so it runs at most once per subscription.
        /// </summary>
        private Action onMatchingPanelClosed;
        private bool canUpdateButtons = false;
        /// <summary>
        /// Set when the local player asks for a ready or not-ready change and cleared when the
        /// status event for the local player arrives. While it is set, a non-master's buttons stay
        /// off.
        /// </summary>
        private bool waitingOfChangeMemberStatus = false;
        /// <summary>
        /// Static because the static DisableMatchGroupFromLeave sets it. While true the group state
        /// is never written. Only a group change seen by the room master, or OnDestroy, clears it.
        /// </summary>
        private static bool leaveInProgress = false;
        /// <summary>
        /// Cached status of the local player, where null means unknown. A non-master update reloads
        /// it from the room when it is null.
        /// </summary>
        private MatchRoomPlayer.MembersStatus? localPlayerMemberStatus = null;

        /// <summary>
        /// Last arguments given to ShowCollectChipsNotification, kept so the notice can be redrawn
        /// when the hero rotation arrives.
        /// </summary>
        private CharacterState lastCharacterState = CharacterState.Unlocked;
        private bool lastActiveState = false;
        private string lastCharacterName;

        /// <summary>
        /// Showing the matchmaking panel disables the Default group and hiding it enables the
        /// group. Either way EnableButtons then refreshes the match buttons.
        /// </summary>
        public static void ShowConnectionWindow(bool state = true)
        {
            MatchingUIController.ShowMatchMakingPanel(state);
            Instance.EnableButtons(!state);
        }

        /// <summary>
        /// Проверяет включена ли группа кнопок для матчмейкинга
        /// </summary>
        public static bool GetMatchButtonsState()
        {
            return InteractiveButtonHandler.GetGroupState(InteractiveButtonHandler.InteractiveButtonGroup.MatchButtons);
        }

        /// <summary>
        /// Включает или выключает группу кнопок для матчмейкинга
        /// </summary>
        /// <param name="enabled">Включить кнопки поиска матча</param>
        public static void SetMatchButtonsState(bool enabled)
        {
            InteractiveButtonHandler.SetGroupState(InteractiveButtonHandler.InteractiveButtonGroup.MatchButtons, enabled);
        }
        
        /// <summary>
        /// Устанавливает статус кнопок
        /// Если приглашение отправлено то кнопки выключены
        /// Если приглашение закрыто то кнопки включены
        /// </summary>
        public static void SetInvitationProgressStatus(bool value)
        {
            SetMatchButtonsState(!value);
        }

        public static void EnableMatchGroup()
        {
            SetMatchButtonsState(true);
        }

        public static void DisableMatchGroupFromLeave()
        {
            SetMatchButtonsState(false);
            // Set after the group is switched off, so the next update leaves the group off instead
            // of rewriting it.
            leaveInProgress = true;
        }

        public static void ForceSetNotReadyStatus()
        {
            // Overwriting the cache makes the next update show the Ready button without asking the
            // room.
            Instance.localPlayerMemberStatus = MatchRoomPlayer.MembersStatus.notReady;
            Instance.UpdateMatchButtons();
        }
        
        public void RefreshMatchButtonsStateWithCharacter()
        {
            // Treats the current selection as a fresh character change, so the chips notice, the
            // ban info and the buttons are all refreshed.
            var characterState = CharactersPanel.GetCharacterUnlockState(EquipmentManager.SelectedCharacterId);
            OnCharacterChanged(EquipmentManager.SelectedCharacterId, characterState);
        }
        
        /// <summary>
        /// Определяет состояние кнопок для матчмейкинга, в зависимости от типа игры (соло - группы)
        /// Если выбран персонаж без покупки и/или уровня - отключаем кнопки матчмейкинга
        /// </summary>
        public void UpdateMatchButtons()
        {
            // Same update as after a character change; the optional id does not change the result.
            UpdateMatchButtonsWithCharacter();
        }
        
        public void UpdateMatchButtonsWithCharacter(string characterId = null)
        {
            // Before the initial delay the match group is forced off, and matchButtonsState below
            // is false as well.
            if (!canUpdateButtons)
            {
                DisableMatchGroup();
            }
            
            // Starts from the Default group state; each check below can only turn it off, never
            // on.
            var matchButtonsState = InteractiveButtonHandler.GetGroupState(InteractiveButtonHandler.InteractiveButtonGroup.Default) && canUpdateButtons;

            if (GameState.AnyIngameState() || GameState.AnyTutorialState()) {matchButtonsState = false;}

            // Every button is hidden first, so each branch below shows only what its role needs.
            DisableAllButtons();
            TryShowMapSelector();
            
            if (MatchRoomController.IsMasterOfRoom)
            {
                // The master's own ready status is not used, so the cache is dropped and is
                // reloaded if the role changes.
                localPlayerMemberStatus = null;
                // The master's buttons need all members present, all others ready and no expected
                // player left. For example, a two-player room with a third invite still pending
                // stays off until the expected list empties.
                matchButtonsState &= MatchRoomController.IsAllInMatchRoom && MatchRoomController.IsOthersReadyToMatch() && !MatchRoomController.Room.HasAnyExpectedPlayer();
                
                //тут определяем отображение кнопок Start/Match
                if (MatchRoomController.Room.Players.Count <= 1 || MatchRoomController.AllMembersFromOneTeam(MatchRoomController.GetPlayer(PlayFabCtrl.PlayFabId).TeamId))
                {
                    // A solo room, or one where every member shares the master's team, shows Match
                    // and possibly Bot. Otherwise it shows Start, which also leads to OnMatchGame.
                    ShowMatchBtn();
                }
                else
                {
                    startButton.gameObject.SetActive(true);
                }

                inviteButton.gameObject.SetActive(true);
            }
            else
            {
                // Only asks the room when the cache is empty, so a status from
                // ForceSetNotReadyStatus or the status event is kept.
                if(!localPlayerMemberStatus.HasValue)
                    localPlayerMemberStatus = MatchRoomController.GetLocalPlayerMemberStatus();

                // For a non-master, the buttons stay on only while in a named room with everyone
                // present, with no pending status change and no leave in progress.
                matchButtonsState &= MatchRoomController.Room != null &&
                    !string.IsNullOrEmpty(MatchRoomController.Room.Name) &&
                    MatchRoomController.IsAllInMatchRoom &&
                    !waitingOfChangeMemberStatus &&
                    !leaveInProgress;

                // Shows Ready or Not Ready from the cached status; when the status is null both
                // stay hidden.
                ChangeReadyButtonsState();

                if (canUpdateButtons)
                {
                    // Leave is offered only after the initial delay has unlocked updates.
                    leaveButton.gameObject.SetActive(true);
                }

                inviteButton.gameObject.SetActive(false);
            }

            // While a leave is in progress, the group keeps the off state set by
            // DisableMatchGroupFromLeave.
            if (!leaveInProgress)
            {
                InteractiveButtonHandler.SetGroupState(
                    InteractiveButtonHandler.InteractiveButtonGroup.MatchButtons, matchButtonsState);
            }

            if (!matchButtonsState)
            {
                // Whenever the buttons end up off, this starts MatchRoomNet's wait for room
                // members with an argument of 10. That includes every update made before the
                // initial delay.
                MatchRoomNet.StartWaitForRoomMembers(10f);
            }
        }

        /// <summary>
        /// Called by Unity each frame; it only advances the disconnect safe timer.
        /// </summary>
        [UsedImplicitly]
        private void Update()
        {
            // update disconnect button activity
            UpdateDisconnectButtonActivity();
        }

        /// <summary>
        /// Subscribes to events here and removes the same subscriptions in OnDestroy.
        /// </summary>
        [UsedImplicitly]
        private void Awake()
        {
            Instance = this;
            
            PhotonChatCtrl.onFriendsChange += UpdateMatchButtons;
           
            //ссылки на статик методы должны регистрироваться, но при четком условии если ты их отирегил перед disabled сценой
            Core.Client.UnityNetworkController.OnDisconnected += EnableMatchGroup;
            // Authentication turns the match group off and a disconnect turns it back on.
            Core.Client.UnityNetworkController.OnAuthenticate += DisableMatchGroup;

            CharactersPanel.OnCharacterChanged += OnCharacterChanged;
            
            MatchRoom.OnPlayersListChanged += OnPlayersInRoomChanged;
            MatchRoom.OnExpectedPlayersListChanged += OnExpectedPlayersChanged;
            MatchRoomPlayer.OnMemberStatusChanged += OnRoomPlayerMemberStatusChanged;
            MatchRoomNet.OnGroupStateChanged += OnGroupStateChanged;
            
            MatchGamePanel.OnMatchGamePanelLoaded += OnMatchGamePanelLoaded;
            
            MatchingUIController.OnAbortButtonPressed += OnAbortMatch;
            // PlayFabHeroRotationCtrl.Instance must already exist when this Awake runs.
            PlayFabHeroRotationCtrl.Instance.OnHeroRotationGetted += OnHeroRotationGetted;
            
            // Buttons are initialized before the delayed update can show or hide them.
            InitializeAllButtons();

            // After the delay, updates are unlocked and the buttons are drawn. A load test bot
            // also starts matching right away.
            CoroutinesHelper.StartCoroutine(DelayedButtonsUpdate(BUTTONS_INITIAL_DELAY));
        }

        /// <summary>
        /// Redraws the chips notice with the stored values, because the rotation list decides which
        /// locked-by-purchase text appears.
        /// </summary>
        private void OnHeroRotationGetted()
        {
            ShowCollectChipsNotification(lastActiveState, lastCharacterState, lastCharacterName);
        }

        /// <summary>
        /// Once the game panel is loaded, matchmaking may start automatically without equipment
        /// checks.
        /// </summary>
        private void OnMatchGamePanelLoaded()
        {
            TryStartForceMatchmakingForUser();
        }

        /// <summary>
        /// Mirrors every subscription made in Awake, resets the static leave flag so a new instance
        /// does not start frozen, and clears InteractiveButtonHandler.
        /// </summary>
        [UsedImplicitly]
        private void OnDestroy()
        {
            PhotonChatCtrl.onFriendsChange -= UpdateMatchButtons;
            
            //ссылки на статик методы должны разрегистрироваться
            Core.Client.UnityNetworkController.OnDisconnected -= EnableMatchGroup;
            Core.Client.UnityNetworkController.OnAuthenticate -= DisableMatchGroup;
            
            CharactersPanel.OnCharacterChanged -= OnCharacterChanged;

            MatchRoom.OnPlayersListChanged -= OnPlayersInRoomChanged;
            MatchRoom.OnExpectedPlayersListChanged -= OnExpectedPlayersChanged;
            MatchRoomPlayer.OnMemberStatusChanged -= OnRoomPlayerMemberStatusChanged;
            MatchRoomNet.OnGroupStateChanged -= OnGroupStateChanged;

            // Removes the panel-closed handler in case the safe timer had added it.
            onMatchingPanelClosed -= OnMatchingPanelClosed;
            
            MatchGamePanel.OnMatchGamePanelLoaded -= OnMatchGamePanelLoaded;
            
            MatchingUIController.OnAbortButtonPressed -= OnAbortMatch;
            PlayFabHeroRotationCtrl.Instance.OnHeroRotationGetted -= OnHeroRotationGetted;

            leaveInProgress = false;

            InteractiveButtonHandler.Clear();
        }

        /// <summary>
        /// Removing itself first means a later abort does not process tutorials again.
        /// </summary>
        private void OnMatchingPanelClosed()
        {
            onMatchingPanelClosed -= OnMatchingPanelClosed;

            TutorialManager.ProcessTutorials();
        }

        /// <summary>
        /// Only the master's group change ends a leave; for a member the flag stays set.
        /// </summary>
        private void OnGroupStateChanged()
        {
            if (MatchRoomController.IsMasterOfRoom)
            {
                leaveInProgress = false;
            }
            
            UpdateMatchButtons();
        }

        /// <summary>
        /// Only Unlocked counts as active. Any locked state can show the chips notice and changes
        /// how the ban text is decided.
        /// </summary>
        private void OnCharacterChanged(string characterId, CharacterState state)
        {
            bool active = state == CharacterState.Unlocked;
            ShowCollectChipsNotification(active, state, characterId);
            ShowBanInfo(active);
            
            UpdateMatchButtonsWithCharacter(characterId);
        }

        /// <summary>
        /// Events for other players still trigger an update, because the master's buttons depend on
        /// everyone's readiness.
        /// </summary>
        private void OnRoomPlayerMemberStatusChanged(string playFabId, MatchRoomPlayer.MembersStatus memberStatus)
        {
            if (PlayFabCtrl.PlayFabId == playFabId)
            {
                waitingOfChangeMemberStatus = false;
                localPlayerMemberStatus = memberStatus;
            }

            UpdateMatchButtons();
        }

        /// <summary>
        /// A change in room membership refreshes only the notice and the ban text here;
        /// UpdateMatchButtons is not called.
        /// </summary>
        private void OnPlayersInRoomChanged()
        {
            var selCharacterId = EquipmentManager.SelectedCharacterId;
            CharacterState state = CharactersPanel.GetCharacterUnlockState(selCharacterId);
            
            bool active = state == CharacterState.Unlocked;
            ShowCollectChipsNotification(active, state, selCharacterId);
            ShowBanInfo(active);
        }

        private void OnExpectedPlayersChanged()
        {
            UpdateMatchButtons();
        }

        /// <summary>
        /// Reports the click, then runs MatchLogic. A load test bot runs it directly; anyone else
        /// runs it only after the inventory checks pass or the player confirms a warning.
        /// </summary>
        public void OnMatchGame()
        {
            Core.Metrica.Metrica.ReportEventButtonClickBattle();
            var matchType = MatchmakingController.MatchType;
            Debug.LogUI($"OnMatchGame. MatchType : {(matchType == null ? "Random" : matchType.ToString())}");
            
            // Dropping the cached status makes the next update ask the room again.
            localPlayerMemberStatus = null;

            if (LoadTestBotsHandler.IsLoadTestBot)
            {
                // A bot that has never changed its name gets "IgnTestBts_" plus the first eight
                // characters of a new GUID.
                if (PlayFabUserNameCtrl.ChangeNameCount == 0)
                {
                    var newName = $"IgnTestBts_{Guid.NewGuid().ToString().Substring(0, 8)}";
                    PlayFabUserNameCtrl.ChangeDisplayName(newName);
                }
                
                MatchLogic(matchType);
                return;
            }
            
            CheckInventoryWithAction(new CheckEquipmentAction(
                () =>
                {
                    MatchLogic(matchType);
                }));
        }

        /// <summary>
        /// Re-enters itself through save callbacks until nothing is missing. It first looks for a
        /// character with no equipment (regular, then rotation), then for one with incomplete
        /// equipment. Each case saves the full set and calls back here, and matchmaking starts only
        /// when no character is missing equipment.
        /// </summary>
        private void MatchLogic(MatchType? matchType)
        {
            string characterWithoutEquipment = EquipmentManager.GetCharacterWithoutEquipment();
            if (string.IsNullOrEmpty(characterWithoutEquipment))
            {
                characterWithoutEquipment = EquipmentManager.GetRotationCharacterWithoutEquipment();
            }
            
            if (!string.IsNullOrEmpty(characterWithoutEquipment))
            {
                // Returns now; the save callback re-enters MatchLogic with the same match type.
                AutoEquipmentSetter.SaveEquipmentFullPart(() => MatchLogic(matchType),
                    loadingObject);
                return;
            }

            var lostEquipmentCharacter = EquipmentManager.GetCharacterWithoutFullEquipment();
            // An empty CharacterId in the returned value means no character lacks parts.
            if (!string.IsNullOrEmpty(lostEquipmentCharacter.CharacterId))
            {
                AutoEquipmentSetter.SaveEquipmentFullPart(() =>
                    {
                        MatchLogic(matchType);
                        // After re-entering, redraws the selected character's common slots.
                        AutoRedrawEquipCommonPart();
                    },
                    loadingObject);
                return;
            }

            LoadTestBotsHandler.WriteStatus(LoadTestClientStatus.Matching);
            
            // Buttons and the disconnect button go off before matchmaking starts, and the panel is
            // shown after it.
            EnableButtons(false);
            EnableDisconnectButton(false);
            
            MatchmakingController.StartMatchmake(matchType, true);
            ShowConnectionWindow();
            
            // The disconnect button comes back only from the save callback. Under force
            // matchmaking that enable request is ignored.
            EquipmentManager.Save(result => SaveEquipmentCallback());
        }
        /// <summary>
        /// Keeps the disconnect button off and starts the safe timer at zero. Update turns the
        /// button back on once 66 seconds of frame time have passed, finishing the combat tutorial
        /// part if it is running.
        /// </summary>
        public void PrepareForCombatTutorial()
        {
            EnableDisconnectButton(false);

            MatchingUIController.SetInfoText(Localization.Get("lobby_searching_for_server", true), true);

            ShowConnectionWindow();

            disconnectButtonSafeTimer = 0;
        }

        public void StartCombatTutorial()
        {
            // The tutorial always uses DeathMatch, both for preparation and for the search.
            MatchmakingController.PrepareForTutorial(MatchType.DeathMatch);
            MatchmakingController.StartMatchmake(MatchType.DeathMatch, true);
        }

        public void OnAbortMatch()
        {
            // Clears the stored last room before leaving matchmaking and disconnecting from the
            // server.
            PlayFabUserInfoCtrl.SetLastRoom(string.Empty);
            MatchmakingController.AbortMatchmaking(Core.Matchmaking.MatchmakingControllerClient.MatchmakingResult.Left, true);
            UnityNetworkController.DisconnectFromServer(true);
            // Hiding the panel re-enables the Default group and refreshes the match buttons.
            ShowConnectionWindow(false);
            UpdateMatchButtons();
            
            // Null unless the safe timer has fired since the handler was last removed.
            onMatchingPanelClosed?.Invoke();
        }

        public void OnStartBtn()
        {
            OnMatchGame();
        }
        
        public void OnReadyBtn()
        {
            // Both flags are set before the checks run. waitingOfChangeMemberStatus is cleared
            // only when the status event for the local player arrives.
            waitingOfChangeMemberStatus = true;
            CharactersPanel.CannotChangeCharacters = true;
            
            CheckInventoryWithAction(new CheckEquipmentAction(() => 
            {
                DisableMatchGroup();
                EnableDisconnectButton(false);
                EquipmentManager.Save(result => ReadyEquipmentCallback());
            }));
        }
        
        public void OnNotReadyBtn()
        {
            // Sends the request first and keeps the group off until
            // OnRoomPlayerMemberStatusChanged reports the local player's new status.
            MatchRoomNet.ChangeMemberStatus(MatchRoomPlayer.MembersStatus.notReady);
            DisableMatchGroup();
            waitingOfChangeMemberStatus = true;
        }

        private void ReadyEquipmentCallback()
        {
            // Ready is sent only from the save callback, after the equipment save has answered.
            MatchRoomNet.ChangeMemberStatus(MatchRoomPlayer.MembersStatus.ready);
            EnableDisconnectButton(true);
        }

        private void SaveEquipmentCallback()
        {
            EnableDisconnectButton(true);
        }

        /// <summary>
        /// The action runs from one of three places: the end of the second check, a confirmed
        /// warning, or the auto-equip tool once it finishes.
        /// </summary>
        private void CheckInventoryWithAction(CheckEquipmentAction action)
        {
            //если у игрока нет какого-либо из итемов, показываем предупреждение
            if (CheckPlayerCharacterWeapons(action))
            {
                //если нету какого-либо комплекта брони, показываем предупреждение
                CheckPlayerCharacterEquipment(action);
            }
        }

        /// <summary>
        /// Same two-stage chain as CheckInventoryWithAction, but over all characters instead of the
        /// selected one.
        /// </summary>
        private void CheckFullPlayerInventoryWithAction(CheckEquipmentAction action)
        {
            //если у игрока нет какого-либо из итемов, показываем предупреждение
            if (CheckAllPlayerCharactersWeapons(action))
            {
                //если нету какого-либо комплекта брони, показываем предупреждение
                CheckPlayerCharactersEquipment(action);
            }
        }

        //Для текущего персонажа
        private bool CheckPlayerCharacterWeapons(CheckEquipmentAction action)
        {
            //первая проверяет, хватает ли игроку оружия (возвращает true, если хватает)
            if (EquipmentManager.IsCharacterHasEquipment(PlayFabEquipmentCtrl.SelectedCharacter) == false)
            {
                // Confirming proceeds anyway. Declining opens the equipment view scrolled to the
                // weapon hints.
                NotificationViewManager.ShowEquipmentWarningWindow(Localization.Get("check_player_inventory_weapons_warning", true),
                    (confirm) =>
                    {
                        if (confirm)
                        {
                            action?.Invoke();
                        }
                        else
                        {
                            //чаще всего срабатывает когда начинаешь играть
                            WindowManager.GetWindow<MatchGamePanel>().ActivateEquipment();
                            MatchGamePanel.This.equipment.GetComponent<SelectEquipment>().ScrollToCommonWithWeaponHints();
                        }
                    });
                
                //запускаем инструмент выдачи оружия
                SetEquipmentSetter(action);
                return false; //возвращаем false, чтобы остановить выполнение кода дальше
            }

            return true;
        }

        //Для текущего персонажа
        private void CheckPlayerCharacterEquipment(CheckEquipmentAction action)
        {
            //а вторая проверяет, хватает ли игроку обвесов (или одного обвеса) к конкретному оружию (если значение не null, то оно хранит тип отсутствующего обвеса)
            var maybePlayerHasEquipment = EquipmentManager.GetCharacterFullEquipmentMistmatch(PlayFabEquipmentCtrl.SelectedCharacter);
            // Null means nothing is missing, so the action runs at once and no window opens.
            if (maybePlayerHasEquipment == null)
            {
                action?.Invoke();
            }
            //показываем окошко, останавливаем выполнение дальше, запрещаем матч (наверное)
            // ReSharper disable once PossibleInvalidOperationException
            else NotificationViewManager.ShowEquipmentWarningWindow(Localization.Get("check_player_inventory_equipment_warning", true), (confirm) =>
            {
                if (confirm)
                {
                    action?.Invoke();
                }
                else
                {
                    //чаще всего срабатывает когда начинаешь играть
                    MatchGamePanel equipmentPanel = WindowManager.GetWindow<MatchGamePanel>();
                    // The type of the missing slot decides whether the panel opens on the ability
                    // slots or the common slots.
                    EquipedMistmatchElement element = maybePlayerHasEquipment.GetValueOrDefault();

                    if (element == EquipedMistmatchElement.Ability && maybePlayerHasEquipment != null)
                    {
                        equipmentPanel.OnEquipmentToAbilitySlots();
                    }
                    else
                    {
                        equipmentPanel.OnEquipmentToCommonSlots();
                    }
                }
            });
            
            //запускаем инструмент выдачи оружия
            if (maybePlayerHasEquipment != null)
            {
                // The auto-equip tool is started only when something is missing.
                SetEquipmentSetter(action);
            }
        }

        //Для всех персонажей
        private bool CheckAllPlayerCharactersWeapons(CheckEquipmentAction action)
        {
            // Checks all characters, looking at regular characters first and then at rotation
            // characters.
            var lostEquipmentCharacter = EquipmentManager.GetCharacterWithoutEquipment();
            if (string.IsNullOrEmpty(lostEquipmentCharacter))
            {
                lostEquipmentCharacter = EquipmentManager.GetRotationCharacterWithoutEquipment();
            }
            
            if (!string.IsNullOrEmpty(lostEquipmentCharacter))
            {
                NotificationViewManager.ShowEquipmentWarningWindow(
                    Localization.Get("check_player_inventory_weapons_warning", true),
                    confirm =>
                    {
                        if (confirm)
                        {
                            action?.Invoke();
                        }
                        else
                        {
                            // Declining switches to the character that lacks weapons before
                            // opening its equipment.
                            CharactersPanel.ForceSelectCharacter(lostEquipmentCharacter);
                            //чаще всего срабатывает когда начинаешь играть
                            WindowManager.GetWindow<MatchGamePanel>().ActivateEquipment();
                            MatchGamePanel.This.equipment.GetComponent<SelectEquipment>().ScrollToCommonWithWeaponHints();
                        }
                    });
                
                //запускаем инструмент выдачи оружия
                SetEquipmentSetter(action);
                return false;
            }

            return true;
        }

        private void SetEquipmentSetter(CheckEquipmentAction action)
        {
            // Looks up an AutoEquipmentSetter in the scene. Without one, the error is logged and
            // only the warning window's confirm path can run the action.
            var autoEquipmentSetter = FindObjectOfType<AutoEquipmentSetter>();

            if (autoEquipmentSetter == null)
            {
                Debug.LogError("Equipment setter isn't finded!!!");
                return;
            }

            // When the tool finishes, it redraws the common slots before resuming the action.
            autoEquipmentSetter.SetEquipmentSetter(() =>
            {
                AutoRedrawEquipCommonPart();
                action?.Invoke();
            }, loadingObject);
        }

        /// <summary>
        /// Перерисовывает обвязку для патронов.
        /// </summary>
        private void AutoRedrawEquipCommonPart()
        {
            // Equipment is keyed by the selected character id plus "-equip", so "hero1" looks up
            // "hero1-equip". Each missing piece makes the method return quietly.
            string id = PlayFabEquipmentCtrl.SelectedCharacter + "-equip";
            if (!PlayFabEquipmentCtrl.CharactersEquipments.ContainsKey(id)) return;

            Equipment equipment = PlayFabEquipmentCtrl.CharactersEquipments[id];
            if (EquipmentSlotsController.instance == null) return;

            CharacterEquipmentPanel characterEquipmentPanel = EquipmentSlotsController.instance.characterEquipmentPanel;
            if (characterEquipmentPanel == null) return;

            characterEquipmentPanel.RedrawSlots(equipment);
        }

        public void EnableDisconnectButton(bool value)
        {
            // Under force matchmaking, requests to enable are ignored and the button stays off.
            // Requests to disable always go through.
            if (value && NeedForceMatchMaking())
            {
                return;
            }
            MatchingUIController.MatchingInfoPanel.EnableDisconnectButton(value);
        }

        //Для всех персонажей
        private void CheckPlayerCharactersEquipment(CheckEquipmentAction action)
        {
            //а вторая проверяет, хватает ли игроку обвесов (или одного обвеса) к конкретному оружию
            var characterWithoutEquipment = EquipmentManager.GetCharacterWithoutFullEquipment();
            // An empty CharacterId means no character lacks parts, so the action runs directly.
            if (string.IsNullOrEmpty(characterWithoutEquipment.CharacterId))
            {
                action?.Invoke();
            }
            else
            {
                NotificationViewManager.ShowEquipmentWarningWindow(
                    Localization.Get("check_player_inventory_equipment_warning", true),
                    confirm =>
                    {
                        if (confirm)
                        {
                            action?.Invoke();
                        }
                        else
                        {
                            // Declining selects the character that lacks parts, then opens the
                            // slots that match the missing type.
                            CharactersPanel.ForceSelectCharacter(characterWithoutEquipment.CharacterId);
                            //чаще всего срабатывает когда начинаешь играть
                            MatchGamePanel equipmentPanel = WindowManager.GetWindow<MatchGamePanel>();
                            if (characterWithoutEquipment.MistmatchElement == EquipedMistmatchElement.Ability)
                            {
                                equipmentPanel.OnEquipmentToAbilitySlots();
                            }
                            else
                            {
                                equipmentPanel.OnEquipmentToCommonSlots();
                            }
                        }
                    });
                
                //запускаем инструмент выдачи оружия
                SetEquipmentSetter(action);
            }
        }

        /// <summary>
        /// Writes the Default group, which UpdateMatchButtonsWithCharacter reads as its starting
        /// state.
        /// </summary>
        private void EnableButtons(bool enable)
        {
            InteractiveButtonHandler.SetGroupState(InteractiveButtonHandler.InteractiveButtonGroup.Default, enable);
            UpdateMatchButtons();
        }

        private void UpdateDisconnectButtonActivity()
        {
            if (!disconnectButtonSafeTimer.HasValue)
                return;

            // At about 60 frames per second the timer reaches 66 after roughly 3960 frames. It
            // then finishes the tutorial part, enables disconnect, stops the timer and arms the
            // panel-closed handler.
            if (disconnectButtonSafeTimer >= DISCONNECT_BUTTON_SAFE_ENABLE_DELAY)
            {
                if (TutorialManager.IsTutorialInProgress(TutorialType.TutorialCombat))
                {
                    TutorialManager.FinishTutorialPart(TutorialType.TutorialCombat);
                }

                EnableDisconnectButton(true);
                disconnectButtonSafeTimer = null;
                onMatchingPanelClosed += OnMatchingPanelClosed;
            }

            // Lifted addition on a null timer stays null, so nothing more happens after the timer
            // stops.
            disconnectButtonSafeTimer += Time.deltaTime;
        }

        private void ShowCollectChipsNotification(bool active, CharacterState state, string characterName)
        {
            lastActiveState = active;
            lastCharacterState = state;
            lastCharacterName = characterName;
            
            // The notice shows only for a locked character while the room holds at most one player
            // (or none).
            bool show = !active && MatchRoomController.Room != null && MatchRoomController.Room.Players.Count <= 1;
            
            collectChipsNotification.gameObject.SetActive(show);

            if (show)
            {
                if (state == CharacterState.LockedByLevel)
                {
                    // The shown level is NextCharacterUnlockLevel() plus one, so a returned 4
                    // displays 5.
                    collectChipsNotification.text =
                        string.Format(Localization.Get("characters_menu_choose_hero_at_level", true),
                            PlayFabCharacterCtrl.NextCharacterUnlockLevel() + 1);
                }
                else if (state == CharacterState.LockedByNotBought)
                {
                    // A rotation character locked by purchase gets the upgrade-after-purchase
                    // text; other characters get the buy text.
                    if (PlayFabHeroRotationCtrl.Instance.RotationCharacters.Contains(characterName))
                    {
                        collectChipsNotification.text = Localization.Get("switch_character_upgrade_hero_after_purchase", true);
                    }
                    else
                    {
                        collectChipsNotification.text = Localization.Get("characters_menu_buy_to_unlock", true);
                    }
                }
            }
        }
        

        private void ShowBanInfo(bool active)
        {
            // Traced: an unlocked character makes the first value false, so the ban shows if the
            // player is punished. A locked character in a solo room makes it true, so the ban
            // stays hidden even when punished.
            bool show = !active && MatchRoomController.Room != null && MatchRoomController.Room.Players.Count <= 1;
            show = !show && Client.MatchingPunishManager.IsPunished;
            if (show)
            {
                // Seconds from local time until the penalty date.
                var timeLeft = (float)Client.MatchingPunishManager.PenaltyDate.Subtract(DateTime.Now).TotalSeconds;
                banText.Activate(timeLeft, this);
            }
            else
            {
                banText.gameObject.SetActive(false);
            }
        }

        private void TryShowMapSelector()
        {
            // The map selector is shown only to the master of a custom game.
            mapSelector.Show(MatchRoomController.IsMasterOfRoom && MatchRoomController.IsCustomGame);
        }


        private void InitializeAllButtons()
        {
            // Each button is initialized once, from Awake.
            matchButton.Initialize();
            startButton.Initialize();
            botButton.Initialize();
            readyButton.Initialize();
            notReadyButton.Initialize();
            inviteButton.Initialize();
            leaveButton.Initialize();
        }
        
        private void DisableAllButtons()
        {
            matchButton.gameObject.SetActive(false);
            startButton.gameObject.SetActive(false);
            readyButton.gameObject.SetActive(false);
            botButton.gameObject.SetActive(false);
            notReadyButton.gameObject.SetActive(false);
            inviteButton.gameObject.SetActive(false);
            leaveButton.gameObject.SetActive(false);
        }
        
        private IEnumerator DelayedButtonsUpdate(float delay)
        {
            // Unity-scaled time; the coroutine runs through CoroutinesHelper rather than this
            // component.
            yield return new WaitForSeconds(delay);
            
            canUpdateButtons = true;
            UpdateMatchButtons();

            if (LoadTestBotsHandler.IsLoadTestBot)
            {
                OnMatchGame();
            }
        }

        private void ChangeReadyButtonsState()
        {
            if(localPlayerMemberStatus == null)
                return;
            
            // Ready is visible only for notReady, and Not Ready only for ready.
            readyButton.gameObject.SetActive(localPlayerMemberStatus == MatchRoomPlayer.MembersStatus.notReady && localPlayerMemberStatus.HasValue);
            notReadyButton.gameObject.SetActive(localPlayerMemberStatus == MatchRoomPlayer.MembersStatus.ready && localPlayerMemberStatus.HasValue);
        }

        private void ShowMatchBtn()
        {
            matchButton.gameObject.SetActive(true);
            // The bot button is both visible and usable only when PlayWithBots is set.
            botButton.gameObject.SetActive(MatchmakingController.PlayWithBots);
            botButton.IsEnabled = MatchmakingController.PlayWithBots;
            
            // A punishment blocks the match button only when playing alone without bots. In a
            // group or with bots the button follows this component's enabled flag and the ban
            // label is hidden.
            if (!Client.MatchingPunishManager.IsPunished || MatchmakingController.PlayWithBots || MatchRoomController.IsInGroup)
            {
                matchButton.IsEnabled = enabled;
                if (matchBanLabel != null)
                {
                    matchBanLabel.enabled = false;
                }
            }
            else
            {
                matchButton.IsEnabled = false;
                if (matchBanLabel != null)
                {
                    matchBanLabel.enabled = true;
                }
            }
        }
        
        public void DisableMatchGroup()
        {
            SetMatchButtonsState(false);
        }

        #region ForceMatchMaking

        /// <summary>
        /// Starts a search only when forced and the match button is enabled, skipping every
        /// equipment check.
        /// </summary>
        private void TryStartForceMatchmakingForUser()
        {
            if (NeedForceMatchMaking() && matchButton.IsEnabled)
            {
                OnMatchGameWithoutEquipmentCheck();
            }
        }

        public bool NeedForceMatchMaking()
        {
            // Forced when no tutorial is running, the player is not in a group and a specific
            // match type other than Any is chosen.
            return !TutorialManager.IsTutorialInProgress() && 
                   !MatchRoomController.IsInGroup && 
                   MatchTypeHandler.CurrentMatchTypeHandler.CurrentMatchType != MatchType.Any;
        }
        
        /// <summary>
        /// Same ending as MatchLogic, but without equipment checks, the metrics report or the load
        /// test status.
        /// </summary>
        private void OnMatchGameWithoutEquipmentCheck()
        {
            var matchType = MatchmakingController.MatchType;
            Debug.LogUI($"OnMatchGame. MatchType : {(matchType == null ? "Random" : matchType.ToString())}");
            
            localPlayerMemberStatus = null;

            EnableButtons(false);
            EnableDisconnectButton(false);
            
            MatchmakingController.StartMatchmake(matchType, true);
            ShowConnectionWindow();
            
            EquipmentManager.Save(result => SaveEquipmentCallback());
        }
        
        #endregion
    }
}
