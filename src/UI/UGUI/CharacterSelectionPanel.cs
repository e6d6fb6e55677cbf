/*
 * Runs the hero pick screen shown while the player has an empty character slot. OnEnable either
 * prepares the screen (info panel, heading, tutorial step and timer) or, with no empty slot, hides
 * itself and opens the match game panel. The selected id arrives through the CharactersPanel
 * event. OnPickCharacter requests that character along with the seconds spent on screen. The reply
 * refreshes user info and calls OnEnable again, so the screen repeats while slots remain. Load
 * test bots pick a hero automatically.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.MatchGameRoom;
using Core.LoadTestBots;
using Core.Metrica;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using Tutorial.DynamicTutorial;
using UnityEngine;
using UnityEngine.UI;
using Debug = Core.Debug;
using Time = UnityEngine.Time;

namespace UI.UGUI
{
    public class CharacterSelectionPanel : MonoBehaviour
    {
        [SerializeField]
        private GameObject infoPanelPrefab;
        [SerializeField]
        private Transform infoPanelHolder;

        [SerializeField]
        private GameObject activePart;
        [SerializeField]
        private GameObject progression;
        
        [SerializeField]
        private Text chooseYourHeroLabel;

        [SerializeField]
        private RawImage targetRawImage;
        [SerializeField]
        private CharacterRenderTextureSetter renderTextureSetter;

        /// <summary>
        /// Blocks a second request while one is pending; only UpdatePanel clears it.
        /// </summary>
        private bool _inProgress = false;
        private string selectedCharacterId;
        /// <summary>
        /// Seconds since OnEnable last prepared the screen; sent with the character request.
        /// </summary>
        private float ScreenTime
        {
            get { return Time.time - _showingPanelTime; }
        }

        private float _showingPanelTime;

        [UsedImplicitly]
        private void Awake()
        {
            LoadTestBotsHandler.WriteStatus(LoadTestClientStatus.SelectCharacter);
            CharactersPanel.OnGrantedCharacterChanged += OnSelectedCharacterChanged;
            PlayFabLoginCtrl.onLogOut += OnLogOut;
        }

        private void OnLogOut()
        {
            selectedCharacterId = null;
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            CharactersPanel.OnGrantedCharacterChanged -= OnSelectedCharacterChanged;
            PlayFabLoginCtrl.onLogOut -= OnLogOut;
            if (renderTextureSetter == null)
                return;
            renderTextureSetter.Release();
        }

        private void OnSelectedCharacterChanged(string newCharacter)
        {
            // A repeated event for the same id is ignored, so the controls and preview are not
            // reset.
            if (selectedCharacterId == newCharacter)
                return;
            selectedCharacterId = newCharacter;
            UpdatePanel();
            if (renderTextureSetter == null)
                return;
            renderTextureSetter.SetCharacter(selectedCharacterId, targetRawImage);
        }

        private void OnEnable()
        {
            UIPanelsHandler.RegisterPanel(HandledPanel.CharacterSelection, true);

            if (LoadTestBotsHandler.IsLoadTestBot)
            {
                // A bot takes the first of these heroes it does not own; it keeps
                // Character-Armorer when it owns all four or the owned list is null.
                var heroes = new List<string>() { "Character-Armorer", "Character-Scout", "Character-Tank", "Character-Skunk" };
                selectedCharacterId = "Character-Armorer";
                foreach (var heroName in heroes)
                {
                    if(PlayFabCharacterCtrl.AvaileableCharacters != null && PlayFabCharacterCtrl.AvaileableCharacters.Contains(heroName))
                        continue;

                    selectedCharacterId = heroName;
                    break;
                }
                
                OnPickCharacter();
            }

            if (PlayFabCharacterCtrl.HasEmptySlots())
            {
                Metrica.ReportEvent("show_hero_selection");

                // With no owned character, the first-hero heading is used; otherwise the new-hero
                // heading.
                chooseYourHeroLabel.text = Localization.Get(
                    PlayFabCharacterCtrl.AvaileableCharacters.Count == 0
                        ? "characters_menu_choose"
                        : "characters_menu_choose_new_hero");

                // A new info panel is added on each preparation; OnDisable destroys every child of
                // the holder.
                var infoPanel = UIHelper.AddChild(infoPanelHolder, infoPanelPrefab);
                var infoPanelContoller = infoPanel.GetComponent<CharacterInfoPanel>();
                infoPanelContoller.HideBackButton();
                infoPanelContoller.Show(null);
                WindowManager.SetRootPanel(PanelType.CharacterSelectionPanel);

                UpdatePanel();
                CurrencyDisplay.Showed = false;
                // The timer restarts on each preparation, including the re-entry after a pick, so
                // ScreenTime covers only the latest showing.
                _showingPanelTime = Time.time;
             
                if (PlayFabCharacterCtrl.AvaileableCharacters.Count <= 0)
                {
                    DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(DynamicTutorialType.ChooseFirstHeroTutorial, DynamicTutorialStepType.SelectFirstCharacter);
                }
                else
                {
                    DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(DynamicTutorialType.ChooseSecondHeroTutorial, DynamicTutorialStepType.SelectSecondCharacter);
                }
            }
            else
            {
                // With no empty slot left, tutorials are finished and the screen is left.
                ShowNextPanel();
            }
        }

        [UsedImplicitly]
        private void OnDisable()
        {
            UIPanelsHandler.RegisterPanel(HandledPanel.CharacterSelection, false);
            CurrencyDisplay.Showed = true;
            FriendsOverlayPanel.Show = true;
            infoPanelHolder.DestroyAllChilds();
        }

        public void OnPickCharacter()
        {
            if (_inProgress)
                return;

            // The controls stay hidden and the progress view stays shown until the reply leads
            // back through OnEnable to UpdatePanel.
            PlayFabCharacterCtrl.GetNewCharacter(selectedCharacterId, ScreenTime, OnCharacterGeted);
            _inProgress = true;
            activePart.SetActive(false);
            progression.SetActive(true);
            NewItemsCtrl.AddNewItem(selectedCharacterId);
        }

        private void UpdatePanel()
        {
            _inProgress = false;
            activePart.SetActive(true);
            progression.SetActive(false);
        }

        private void OnCharacterGeted(bool result)
        {
            // The request result is ignored; user info is refreshed either way, and the slot check
            // decides what happens next.
            PlayFabUserInfoCtrl.UpdateUserInfo(UpdateUserInfoCallback, true, true);
        }

        private void UpdateUserInfoCallback(bool result)
        {
            // OnEnable is called directly, so registration, the heading and the tutorial step are
            // redone for the next empty slot, or the screen moves on.
            OnEnable();
        }

        private void ShowNextPanel()
        {
            // Level 0 or below finishes the first-hero tutorial. Otherwise the second-hero
            // tutorial finishes once the second unlock level is at or below the player's level;
            // for example, unlock levels [0, 3] at level 3.
            if (PlayFabUserInfoCtrl.currentLevel <= 0)
            {
                DynamicTutorialsController.Instance.FinishTutorial(DynamicTutorialType.ChooseFirstHeroTutorial);
            }
            else
            {
                var unlockLevels = PlayFabCharacterCtrl.CharactersUnlockLevels();
                if (unlockLevels.Count > 1)
                {
                    var secondHeroUnlockLevel = unlockLevels[1];
                    if (secondHeroUnlockLevel <= PlayFabUserInfoCtrl.currentLevel)
                    {
                        DynamicTutorialsController.Instance.FinishTutorial(DynamicTutorialType.ChooseSecondHeroTutorial);
                    }
                }
            }

            // With no character selected yet, the first owned one is selected, and
            // PushSelfToRoom(0) runs unless the player is already in a group.
            if (string.IsNullOrEmpty(EquipmentManager.SelectedCharacterId)
                && PlayFabCharacterCtrl.AvaileableCharacters.Count > 0)
            {
                EquipmentManager.SelectedCharacterId = PlayFabCharacterCtrl.AvaileableCharacters[0];
                if (!MatchRoomController.IsInGroup)
                {
                    MatchRoomController.PushSelfToRoom(0);
                }
            }

            gameObject.SetActive(false);
            // The screen is deactivated first; the match panel's tutorial manager is then
            // configured in the root-panel callback.
            WindowManager.SetRootPanel(PanelType.MatchGamePanel, false, rootPanel =>
            {
                MatchGamePanel matchGamePanel = rootPanel.GetComponent<MatchGamePanel>();
                matchGamePanel.ConfigureTutorialManager();
            });
        }
    }
}
