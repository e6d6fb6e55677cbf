/*
 * Drives one player slot in the match lobby. Each slot shows a 3D character preview, drawn by a
 * spawned camera rig into a RenderTexture on a RawImage, together with name, ready, kick, armory
 * and chips-notification elements. ObservePlayer binds the slot to a PlayFab id. LateUpdate then
 * polls the match room every frame: it rebuilds the preview through SetCharacter when the
 * character, team or visual flag changes, and tears it down through Clear when the player or their
 * equipment is missing. For the local player's slot, the preview texture and animation controller
 * are published through static properties and the onChangeRenderTexture and onDestroyRenderTexture
 * callbacks. Static backend events subscribed in Awake, and removed in OnDestroy, refresh the
 * chips notification.
 */
using Assets.Scripts.MatchGameRoom;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using SolleTia.Matching;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Assets.Scripts.UI.Common;

namespace UI.UGUI
{
    public class MatchSlotsCharacterUIHandler : MonoBehaviour
    {
        /// <summary>
        /// Raised at the end of every chips-notification refresh so other chip indicators can
        /// update as well.
        /// </summary>
        public static event Action OnNeedRefreshChipsObjects;

        /// <summary>
        /// On a 0–255 scale; OnKick divides it by 255, giving an alpha of about 0.51.
        /// </summary>
        private const float notInteractableAlpha = 130f;

        [SerializeField] private RawImage characterRenderTexture;
        [SerializeField] private GameObject characterCameraPrefab;

        [SerializeField] private Text nameLabel;
        [SerializeField] private Text readyLabel;

        [SerializeField] private GameObject kickBtn;
        [SerializeField] private Image kickBtnImage;

        [SerializeField] private GameObject waitingSprite;
        [SerializeField] private ConsumableItemsPanelActivator consumableItemsPanelActivatorPrefab;

        [SerializeField] private Transform consumablesHolder;
        [SerializeField] private GameObject chipsNotificationObject;

        /// <summary>
        /// The armory button appears on the local slot only when the level is at least this value
        /// and the match-count statistic is at least perksNecessaryBattlesCount.
        /// </summary>
        [SerializeField] private int perksNecessaryLevel = 4;
        [SerializeField] private int perksNecessaryBattlesCount = 7;

        [SerializeField] private Color waitingNameColor = Color.gray;
        [SerializeField] private Color t0NameColor = Color.blue;
        [SerializeField] private Color t1NameColor = Color.yellow;

        [SerializeField] private GameObject openInfoButton;

        [SerializeField] private GameObject armoryButton;

        /// <summary>
        /// Set by SetCharacter and cleared by Clear, in both cases only in the slot bound to the
        /// local PlayFab id; null while no local preview exists.
        /// </summary>
        public static RenderTexture LocalPlayerRenderTexture { get; private set; }
        public static MenuCharacterAnimCtrl LocalPlayerAnimCtrl { get; private set; }

        /// <summary>
        /// Invoked after a new preview texture is assigned to the RawImage. onDestroyRenderTexture
        /// is invoked after a texture is destroyed.
        /// </summary>
        public static Action onChangeRenderTexture;
        public static Action onDestroyRenderTexture;

        public GameObject TextureObject => characterRenderTexture == null ? null : characterRenderTexture.gameObject;

        protected string _playfabId;
        protected string _name;
        /// <summary>
        /// _characterId and _team hold what the current preview was built for; LateUpdate compares
        /// against them so the preview is rebuilt only on a change.
        /// </summary>
        protected string _characterId;
        protected int _team;

        protected RenderTexture _rt;

        protected GameObject _cameraObject;
        /// <summary>
        /// Static, so it is shared by all slots and never reset. Each SetCharacter adds (10,10),
        /// which spreads the spawned rigs apart: the first rig lands at (110,110,-100), the next at
        /// (120,120,-100), and so on.
        /// </summary>
        private static Vector3 offset = new Vector3(0f, 0f, -100f);
        private GameObject _consumableItemsPanelActivator;
        /// <summary>
        /// A CanvasGroup on the RawImage's object. An alpha of 0 hides the image while no preview
        /// exists; SetCharacter sets it to 1 once the preview is ready.
        /// </summary>
        private CanvasGroup textureHider;

        /// <summary>
        /// Only binds the id and name. The preview itself is built by LateUpdate on a later frame.
        /// The consumables activator and armory button are refreshed here because they depend on
        /// whether the id is the local player's.
        /// </summary>
        public void ObservePlayer(string playfabId, string name)
        {
            _playfabId = playfabId;
            _name = name;
            if (nameLabel != null)
            {
                nameLabel.text = name;
            }
            UpdateConsumableItemsPanelActivator();
        }

        public void UpdatePlayerName(string newName)
        {
            _name = newName;
            if (nameLabel != null)
                nameLabel.text = newName;
            // Also writes the new name into the match room data so it matches the label.
            MatchRoomController.UpdatePlayerName(_playfabId, newName);
        }


        public void ShowPerks()
        {
            var matchPerksPanel = WindowManager.GetWindow<MatchGamePanel>();
            matchPerksPanel.OnArmory();
        }

        /// <summary>
        /// Returns null before any preview has been built and after Clear has destroyed the rig.
        /// </summary>
        public MenuCharacterAnimCtrl GetMenuCharacterAnimCtrl()
        {
            if (_cameraObject == null)
            {
                return null;
            }

            var anim = _cameraObject.GetComponentInChildren<MenuCharacterAnimCtrl>();
            return anim;
        }

        public string PlayFabId => _playfabId;

        /// <summary>
        /// The RawImage's object must carry a CanvasGroup, because Clear and SetCharacter write
        /// textureHider.alpha. Every subscription made here is removed in OnDestroy.
        /// </summary>
        private void Awake()
        {
            MatchGamePanel.onCloseRoadmap += UpdateChipsNotificationsObject;
            textureHider = characterRenderTexture.gameObject.GetComponent<CanvasGroup>();
            textureHider.alpha = 0f;
            MatchPanelChestsUIHandler.OnClickChestButton += OnChestsActivate;
            PlayFabLoginCtrl.onLogOut += OnLogOut;
            SolleTia.BackEnd.PlayFabPremiumCtrl.onChange += UpdateChipsNotificationsObject;
            SolleTia.BackEnd.PlayFabInventoryCtrl.onUpdateInventory += UpdateChipsNotificationsObject;
            CharactersPanel.OnCharacterChanged += OnCharacterChanged;
            PlayFabUpgradeCharacteristicsCtrl.OnCharacteristicsSaved += UpdateChipsNotificationsObject;
        }

        private void OnCharacterChanged(string characterId, CharacterState characterState)
        {
            UpdateChipsNotificationsObject();
        }

        private void OnLogOut()
        {
            Clear();
        }

        /// <summary>
        /// While the chests UI is active, the chips notification is forced off; when it closes, the
        /// notification is recomputed.
        /// </summary>
        private void OnChestsActivate(bool activete)
        {
            if (activete)
            {
                chipsNotificationObject.SetActive(false);
            }
            else
            {
                UpdateChipsNotificationsObject();
            }
        }

        public void OnOpenInfoButtonClick()
        {
            var characterInfoPanel = WindowManager.GetWindow<CharacterInfoPanel>();

            if (characterInfoPanel != null)
            {
                // The info panel receives a clone of the RawImage object, so the slot keeps its
                // own image; the clone references the same RenderTexture.
                var model = Instantiate(characterRenderTexture.gameObject);
                characterInfoPanel.Show(model);
            }
        }

        /// <summary>
        /// Keeps LateUpdate, which runs every frame, from sending an equipment request each frame
        /// while the character id is empty; reset once a character id arrives.
        /// </summary>
        private bool requestInProgress = false;

        private void LateUpdate()
        {
            // The kick button is shown only to the room master, and never on the master's own
            // slot.
            if (kickBtn)
            {
                if (MatchRoomController.IsMasterOfRoom)
                {
                    kickBtn.SetActive(PlayFabCtrl.PlayFabId != _playfabId);
                }
                else
                {
                    kickBtn.SetActive(false);
                }
            }

            if (nameLabel)
            {
                // The name label is hidden on the local player's own slot, and the info button is
                // shown only there.
                nameLabel.enabled = PlayFabCtrl.PlayFabId != _playfabId;
            }

            if (openInfoButton)
            {
                openInfoButton.SetActive(PlayFabCtrl.PlayFabId == _playfabId);
            }

            // A bound player whose equipment includes a character ends in the return below. Every
            // other case falls through to the waiting state at the bottom.
            if (!string.IsNullOrEmpty(_playfabId))
            {
                var player = MatchRoomController.GetPlayer(_playfabId);
                UpdateReadyIndicator(player);

                if (player != null)
                {
                    var team = player.TeamId;

                    // With no character id yet, the preview is cleared and one equipment update is
                    // requested. Control then falls through to the waiting state.
                    if (string.IsNullOrEmpty(player.Equipment?.characterId))
                    {
                        if (!requestInProgress)
                        {
                            Clear();
                            MatchRoomNet.UpdateEquipmentRequest();
                            requestInProgress = true;
                        }
                    }
                    else
                    {
                        // For the local slot, the preview follows the locally selected character
                        // rather than the character stored in the room.
                        var character = PlayFabCtrl.PlayFabId == _playfabId ? PlayFabEquipmentCtrl.SelectedCharacter : player.Equipment.characterId;
                        requestInProgress = false;
                        // Rebuild triggers: a different character, a different team, no texture
                        // yet, or the player's IsNeedUpdateVisual flag. For example, a team switch
                        // with the same character still rebuilds, which recolours the name and
                        // passes the new team to CreatePlayer.
                        if (_characterId != character || _team != team || _rt == null || player.IsNeedUpdateVisual)
                        {
                            _characterId = character;
                            nameLabel.text = player.Name;
                            _team = team;

                            SetCharacter(PlayFabCtrl.PlayFabId == _playfabId ? null : player.Equipment, team);
                            // Reset after the rebuild so a single request causes a single rebuild.
                            player.IsNeedUpdateVisual = false;
                        }
                        return;
                    }
                }
            }

            // Reached when the slot is unbound, the player is absent from the room, or no
            // character id has arrived. With nothing left to destroy, Clear only resets the alpha
            // and, for the local slot, the static references.
            nameLabel.color = waitingNameColor;
            Clear();
        }


        /// <summary>
        /// Rebuilds the preview in this order: destroy the old rig and texture, spawn a camera rig,
        /// create a texture sized to the RawImage, wire the camera and image to it, spawn the
        /// character, then update the statics, name colour, rotator and notifications.
        /// </summary>
        protected void SetCharacter(Equipment equipment, int team)
        {
            if (_playfabId == PlayFabCtrl.PlayFabId)
            {
                TutorialEventsCtrl.SetEvent(TutorialEventsConsts.CharacterPreviewCreatedEvent, true);
            }

            // Frees the previous rig and RenderTexture before new ones are created.
            Clear();

            offset += new Vector3(10, 10);
            _cameraObject = Instantiate(characterCameraPrefab, new Vector3(100, 100) + offset, Quaternion.identity);
            var cameraRect = characterRenderTexture.GetComponent<RectTransform>();

            // The size comes from the RawImage rect, truncated to whole pixels (a 256.7 × 300 rect
            // gives 256 × 300), with a 16-bit depth buffer and 2× anti-aliasing.
            _rt = new RenderTexture((int)cameraRect.rect.width, (int)cameraRect.rect.height, 16)
            {
                antiAliasing = 2
            };
            _rt.Create();
            var camera = _cameraObject.GetComponentInChildren<Camera>();

            camera.targetTexture = _rt;

            characterRenderTexture.texture = _rt;
            characterRenderTexture.enabled = true;

            // Own-slot and other-player previews use different animation modes.
            var mode = _playfabId == PlayFabCtrl.PlayFabId ? MenuCharacterAnimCtrl.Mode.U_ROLE_SELECTION : MenuCharacterAnimCtrl.Mode.O_ROLE_SELECTION;
            var anim = _cameraObject.GetComponentInChildren<MenuCharacterAnimCtrl>();

            anim.CreatePlayer(mode, equipment, team, _playfabId);

            if (_playfabId == PlayFabCtrl.PlayFabId)
            {
                LocalPlayerRenderTexture = _rt;
                LocalPlayerAnimCtrl = _cameraObject.GetComponentInChildren<MenuCharacterAnimCtrl>();
            }

            // The blue team gets t0NameColor; any other team id gets t1NameColor.
            nameLabel.color = team == (int)PhotonMatchTeamBase.BLUE ? t0NameColor : t1NameColor;

            waitingSprite.SetActive(false);

            var rotator = GetComponentInChildren<MenuCharacterRotator>();
            if (rotator != null)
            {
                rotator.charAnimCtrl = _cameraObject.GetComponentInChildren<MenuCharacterAnimCtrl>();
            }
            UpdateChipsNotificationsObject();
            onChangeRenderTexture?.Invoke();
            textureHider.alpha = 1f;
        }

        /// <summary>
        /// The waiting sprite and onDestroyRenderTexture are touched only when a texture existed,
        /// so repeated calls fire the callback at most once per texture.
        /// </summary>
        private void Clear()
        {
            if (_cameraObject != null)
            {
                Destroy(_cameraObject);
            }

            if (_rt != null)
            {
                Destroy(_rt);
                characterRenderTexture.enabled = false;

                waitingSprite.SetActive(true);
                onDestroyRenderTexture?.Invoke();
            }

            // The static references are reset only by the slot bound to the local id, so other
            // slots clearing does not wipe them.
            if (_playfabId == PlayFabCtrl.PlayFabId)
            {
                LocalPlayerRenderTexture = null;
                LocalPlayerAnimCtrl = null;
            }
            textureHider.alpha = 0f;
        }

        private void UpdateReadyIndicator(MatchRoomPlayer player)
        {
            if (readyLabel != null)
            {
                // Ready shows only in a group, with ready status, and for either the local player
                // or a friend whose status is Online. A ready but offline friend is shown as not
                // ready.
                bool isReady = player != null && MatchRoomController.IsInGroup && player.MemberStatus == MatchRoomPlayer.MembersStatus.ready &&
                                (player.PlayFabId == PlayFabCtrl.PlayFabId || PhotonChatCtrl.GetFriendStatus(player.PlayFabId) == FriendInfoController.OnlineStatus.Online);
                readyLabel.gameObject.SetActive(isReady);
            }
        }

        public void OnKick()
        {
            if (string.IsNullOrEmpty(_playfabId))
            {
                return;
            }

            CharactersPanel.CannotChangeCharacters = false;

            // Dims the kick button, name and ready label to the not-interactable alpha while
            // keeping their RGB colours.
            kickBtnImage.color = new Color(kickBtnImage.color.r, kickBtnImage.color.g, kickBtnImage.color.b, notInteractableAlpha / 255f);
            nameLabel.color = new Color(nameLabel.color.r, nameLabel.color.g, nameLabel.color.b, notInteractableAlpha / 255f);
            readyLabel.color = new Color(readyLabel.color.r, readyLabel.color.g, readyLabel.color.b, notInteractableAlpha / 255f);

            MatchRoomController.KickPlayer(_playfabId);
        }

        /// <summary>
        /// The local slot gets a single activator child, created once when a prefab is set, and the
        /// armory button gated by level and match count. Any other slot hides the armory button and
        /// destroys an existing activator.
        /// </summary>
        private void UpdateConsumableItemsPanelActivator()
        {
            if (_playfabId == PlayFabCtrl.PlayFabId)
            {
                if (!_consumableItemsPanelActivator && consumableItemsPanelActivatorPrefab)
                {
                    _consumableItemsPanelActivator = consumablesHolder.gameObject.AddChild(consumableItemsPanelActivatorPrefab.gameObject);
                }
                armoryButton.SetActive(PlayFabUserInfoCtrl.currentLevel >= perksNecessaryLevel && 
                    PlayFabUserInfoCtrl.GetStatistic(PlayFabUserInfoCtrl.STAT_CODE_MATCH_COUNT) >= perksNecessaryBattlesCount);
            }
            else
            {
                armoryButton.SetActive(false);

                if (_consumableItemsPanelActivator)
                {
                    Destroy(_consumableItemsPanelActivator);
                    _consumableItemsPanelActivator = null;
                }
            }

        }

        private void OnEnable()
        {
            // Reactivates a rig that OnDisable deactivated.
            if (_cameraObject != null)
            {
                _cameraObject.SetActive(true);
            }
            UpdateChipsNotificationsObject();
        }


        public void UpdateChipsNotificationsObject()
        {
            // The notification needs all three: the previewed character is owned, it has chips,
            // and the player level is at least 2.
            var haveCharacter = PlayFabCharacterCtrl.AvaileableCharacters.Contains(_characterId);
            var haveChips = PlayFabUpgradeCharacteristicsCtrl.Instance.HasAnyChips(_characterId);
            var levelIsEnough = PlayFabUserInfoCtrl.currentLevel >= 2;
            chipsNotificationObject.SetActive(haveCharacter && haveChips && levelIsEnough);
            OnNeedRefreshChipsObjects?.Invoke();
        }

        private void OnDisable()
        {
            // The local slot leaves its rig active while disabled. Only other players' rigs are
            // deactivated.
            if (_playfabId == PlayFabCtrl.PlayFabId)
            {
                return;
            }

            GameObject obj = _cameraObject;
            obj.SetActiveSafe(false);
        }

        private void OnDestroy()
        {
            // The events are static, so leaving them subscribed would keep calling this destroyed
            // component. Clear then frees the rig and texture.
            MatchGamePanel.onCloseRoadmap -= UpdateChipsNotificationsObject;
            MatchPanelChestsUIHandler.OnClickChestButton -= OnChestsActivate;
            PlayFabLoginCtrl.onLogOut -= OnLogOut;
            SolleTia.BackEnd.PlayFabPremiumCtrl.onChange -= UpdateChipsNotificationsObject;
            SolleTia.BackEnd.PlayFabInventoryCtrl.onUpdateInventory -= UpdateChipsNotificationsObject;
            CharactersPanel.OnCharacterChanged -= OnCharacterChanged;
            PlayFabUpgradeCharacteristicsCtrl.OnCharacteristicsSaved -= UpdateChipsNotificationsObject;
            Clear();
        }
    }
}
