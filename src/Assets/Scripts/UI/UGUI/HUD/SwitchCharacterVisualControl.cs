/*
 * Provides the in-match panel for switching to another of the player's characters or paying to
 * revive one. Awake sets a static Instance, and the static Activate, Deactivate and
 * TryShowSwitchBlock all act through it. TryActivate shows the panel only when there is more than
 * one character. It fetches the respawn aspect once and subscribes to its updates, builds one
 * button per character on first use, and re-initializes the buttons in character order.
 * forbidDeactivate marks the opening window. During that window Deactivate is ignored in the first
 * 15 seconds and the picked-hero frame is shown. The first hide through DisableCharactersBlock
 * clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Matchmaking;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.GameModes;
using static Core.SharedSingletons;
using Shared;
using UnityEngine;
using UnityEngine.UI;
using SolleTia.BackEnd;

namespace Assets.Scripts.UI.UGUI.HUD
{
    /// <summary>
    /// Pairs a match type with the sprite shown for it; Awake uses the first entry whose type
    /// matches the current match.
    /// </summary>
    [Serializable]
    internal class ModeWithSprite
    {
        public Sprite SpriteElement;
        public MatchType MatchType;
    }

    public class SwitchCharacterVisualControl : MonoBehaviour
    {
        private static SwitchCharacterVisualControl Instance = null;
        private List<SelectedCharacterElementButton> buttons = new List<SelectedCharacterElementButton>();
        [SerializeField]
        private Animator switchCharactersBlockAnimator;
        [SerializeField]
        private SelectedCharacterInfo[] SelectedCharactersInfo;
        [SerializeField]
        private Transform buttonsBlockTransform;
        [SerializeField]
        private GameObject buttonsPrefab;
        [SerializeField]
        private Text moneysText;
        [SerializeField]
        private ModeWithSprite[] modeWithSprites;
        [SerializeField]
        private Image modeSpriteImage;

        private UserUnitRespawnControlAspect unitRespawnControlAspect;

        private readonly Vector2 MinOffset = new Vector2(-5, -5);
        private readonly Vector2 MaxOffset = new Vector2(5, 5);

        private const float TimeSinceGameStartForChangingCharacter = 15.0f;

        private static bool forbidDeactivate = false;

        void Awake()
        {
            Instance = this;
            // Starts hidden and lets TryActivate turn the panel back on only when there are enough
            // characters.
            gameObject.SetActive(false);
            forbidDeactivate = true;
            TryActivate();
            ShowSwitchBlock(true);

            foreach(var modeWithSprite in modeWithSprites)
            {
                if(modeWithSprite.MatchType == GameTypeHandler.CurrentGame.GetCurrentGameMatchType())
                {
                    modeSpriteImage.sprite = modeWithSprite.SpriteElement;
                    break;
                }
            }
        }

        public static void Activate()
        {
            Instance.TryActivate();
        }

        public static void Deactivate()
        {
            // While the opening window is open, hiding is refused until the game clock passes 15
            // seconds.
            if (forbidDeactivate && Core.Client.Game.Data.ModeData.TimeController.InGameTime.TotalGameTime < TimeSinceGameStartForChangingCharacter) { return; }
            Instance.TryDeactivate();
        }

        private void TryActivate()
        {
            var selectedCharacters = Core.Client.Game.Data.Users?.GetCurrent()?.InGameUserModel?.InGameCharacters;
            // Any missing link in the user chain gives null, which keeps the panel hidden.
            gameObject.SetActive(selectedCharacters != null && selectedCharacters.Count > 1);

            if (gameObject.activeSelf)
            {
                if(unitRespawnControlAspect == null)
                {
                    unitRespawnControlAspect = Core.Client.Game.Data.Users?.GetCurrent()?.InGameUserModel?.GetUserObject()?.GetActiveAspect<IUnitRespawnControlAspect>() as UserUnitRespawnControlAspect;
                    if(unitRespawnControlAspect != null)
                    {
                        // Updates to the respawn info re-run activation while the character is
                        // respawning.
                        unitRespawnControlAspect.OnInfoDeserialized += OnInfoDeserialized;
                    }
                }
                // Buttons are created only on the first activation, and later activations reuse
                // them by index.
                if (buttons.Count == 0)
                {
                    for(var i = 0; i < selectedCharacters.Count; ++i)
                    {
                        buttons.Add(Instantiate(buttonsPrefab, buttonsBlockTransform).GetComponent<SelectedCharacterElementButton>());
                        // The material is copied before Initialize so each button's grayscale flag
                        // stays separate.
                        buttons[i].InstantiateMaterial();
                    }
                }

                var j = 0;
                foreach (var character in selectedCharacters)
                {
                    // First throws when no SelectedCharactersInfo entry has the character's id, so
                    // every playable character needs one.
                    var characterInfo = SelectedCharactersInfo.First(e => e.CharacterId == character.Key);
                    // Passing forbidDeactivate means the picked-hero frame appears only during the
                    // opening window.
                    buttons[j].Initialize(character.Key, characterInfo.CharacterSprite, unitRespawnControlAspect, this, forbidDeactivate);
                    ++j;
                }

                moneysText.text = PlayFabUserInfoCtrl.GetCurrency("MO").ToString();
            }
        }

        private void OnInfoDeserialized()
        {
            if(unitRespawnControlAspect != null && unitRespawnControlAspect.IsRespawning)
            {
                TryActivate();
            }
        }

        private void TryDeactivate()
        {
            gameObject.SetActive(false);
            switchCharactersBlockAnimator.gameObject.SetActive(false);

            // The event is unsubscribed and the aspect is dropped, so the next TryActivate fetches
            // it and subscribes again.
            if (unitRespawnControlAspect)
            {
                unitRespawnControlAspect.OnInfoDeserialized -= OnInfoDeserialized;
                unitRespawnControlAspect = null;
            }
        }

        public static void TryShowSwitchBlock(bool characterInfoBlockState = false)
        {
            Activate();
            Instance.ShowSwitchBlock(characterInfoBlockState);
        }

        public void ShowSwitchBlock(bool characterInfoBlockState = false)
        {
            switchCharactersBlockAnimator.gameObject.SetActive(true);
            switchCharactersBlockAnimator.Play("Show", -1, 0);
        }

        public void SwitchCharacter(string characterId)
        {
            HideBlock();
            Core.Client.Game.Data.Users?.GetCurrent()?.InGameUserModel?.GetUserObject()?.GetActiveAspect<IUnitRespawnControlAspect>().SwitchCharacter(characterId);
        }

        public void BuyCharacter(string characterId)
        {
            HideBlock();
            Core.Client.Game.Data.Users?.GetCurrent()?.InGameUserModel?.GetUserObject()?.GetActiveAspect<IUnitRespawnControlAspect>().RespawnByMoney(characterId);
        }

        private void HideBlock()
        {
            DisableCharactersBlock(false);
        }

        public void DisableCharactersBlock(bool activate)
        {
            // The first hide in the opening window always hides the panel and closes the window
            // for good.
            if(forbidDeactivate) { activate = false; }
            forbidDeactivate = false;
            switchCharactersBlockAnimator.Play("Hide", -1, 0);

            // Uses the cached aspect if there is one, and otherwise looks it up again.
            IUnitRespawnControlAspect unitRespawnControlAspect = this.unitRespawnControlAspect != null ? this.unitRespawnControlAspect : Core.Client.Game.Data.Users?.GetCurrent()?.InGameUserModel?.GetUserObject()?.GetActiveAspect<IUnitRespawnControlAspect>();
            // While the character is respawning, or with no aspect, the panel object stays active
            // and only the hide animation plays.
            if (unitRespawnControlAspect != null && !unitRespawnControlAspect.IsRespawning)
            {
                gameObject.SetActive(activate);
            }
        }
    }
}
