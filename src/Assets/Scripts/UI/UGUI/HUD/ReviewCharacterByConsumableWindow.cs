/*
 * Offers a timed window for using the "CI-Respawn" consumable. It opens only when the current
 * user's character has that consumable equipped and usable. Activate runs the checks, then plays
 * the Show animation, turns on blockImage and starts a countdown. Update counts down, rewrites the
 * label each whole second and closes the window at zero. Closing by timeout or by
 * OpenCharacterSelectMenu also calls SwitchCharacterVisualControl.TryShowSwitchBlock(false).
 * UseReviweConsumable casts the consumable as a skill through the player control aspect.
 */
using Core;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.ControlAspects;
using Core.Shared.GameLogic.Configures;
using Core.Shared.GameLogic.DataContainers;
using Core.Shared.GameLogic.Data;
using Core.Shared.GameLogic.GameObjects;
using SolleTia.BackEnd.Inventory;
using System;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;
using Debug = Core.Debug;

namespace Assets.Scripts.UI.UGUI.HUD
{
    public class ReviewCharacterByConsumableWindow: MonoBehaviour
    {
        /// <summary>
        /// The same id is matched against the equipped consumable's PlayFabId, looked up as a skill
        /// and counted in the inventory.
        /// </summary>
        private const string ReviweConsumableId = "CI-Respawn";
        /// <summary>
        /// The extra tenth makes the first frames truncate to 10, so the label starts at 00:10
        /// instead of 00:09.
        /// </summary>
        private const float TimeForChoise = 10.1f;

        [SerializeField]
        private GameObject blockImage;

        [SerializeField]
        private Animator elementAnimator;

        [SerializeField]
        private CanvasGroup canvasElement;

        [SerializeField]
        private Text textToClose;

        /// <summary>
        /// The last whole second written to the label. The text is rewritten only when the
        /// truncated countdown differs from it.
        /// </summary>
        private int lastTimeValue;

        private float timeToClose;

        /// <summary>
        /// Set in Awake. The static Activate and Deactivate throw while no instance has woken.
        /// </summary>
        private static ReviewCharacterByConsumableWindow Instance
        {
            get;
            set;
        }

        private void Awake()
        {
            Instance = this;
        }

        public static bool Activate()
        {
            return Instance.TryActivate();
        }

        public static void Deactivate()
        {
            Instance.TryDeactivate();
        }

        /// <summary>
        /// Returns true only when all checks pass: a user object exists, it has an equipment aspect
        /// listing the respawn consumable, and it has a cast-skills aspect. In addition, either no
        /// such skill exists and the inventory count is above zero, or the skill is out of
        /// cooldown, has zero cooldown time left and has uses remaining. Any exception is logged
        /// and reported as false.
        /// </summary>
        private bool TryActivate()
        {
            try
            {
                // Any null link in the chain makes the pattern match fail, and the method returns
                // false.
                if((Client.Game?.Data?.Users?.GetCurrent()?.InGameUserModel?.GetUserObject() is IGameObject myCharacter))
                {
                    var equpmnetAspect = myCharacter.GetActiveAspect<IEquipmentAspect>();
                    if(equpmnetAspect != null)
                    {
                        var consumables = equpmnetAspect.GetConsumables();
                        for(int i = 0; i < consumables.Length; i++)
                        {
                            // Only the first matching consumable is examined. Every path inside
                            // this branch returns, which ends the loop.
                            if (consumables[i].PlayFabId == ReviweConsumableId)
                            {
                                var castAspect = myCharacter.GetActiveAspect<ICastSkillsAspect>();
                                if (castAspect != null)
                                {
                                    var mySkil = castAspect.GetSkill(ReviweConsumableId) as SkillConsumable;
                                    // Without a skill object for the id, availability falls back
                                    // to the inventory count; a failing lookup counts as
                                    // unavailable.
                                    if (mySkil == null)
                                    {
                                        try
                                        {
                                            var itemsCount = PlayFabInventoryConsumableItems.ItemCount(ReviweConsumableId);
                                            if (itemsCount <= 0)
                                            {
                                                return false;
                                            }
                                        }
                                        catch
                                        {
                                            Debug.LogError("Zed wrought bad code of consumables error!");
                                            return false;
                                        }
                                    }
                                    else
                                    {
                                        // Any single condition refuses. For example, a state other
                                        // than InCoolDown with CurrentCooldownTime 0.2 is still
                                        // refused.
                                        if (mySkil.State == SkillState.InCoolDown || mySkil.CurrentCooldownTime > 0 || mySkil.CountOfUses <= 0)
                                        {
                                            return false;
                                        }
                                    }
                                    // Alpha is reset and the Show state is played from its first
                                    // frame (layer -1, time 0) before activation, so each opening
                                    // starts from the same visual state.
                                    canvasElement.alpha = 0f;
                                    elementAnimator.Play("Show", -1, 0f);
                                    this.gameObject.SetActive(true);
                                    this.blockImage.SetActive(true);
                                    this.timeToClose = TimeForChoise;
                                    return true;
                                }
                                return false;
                            }
                        }
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                Debug.LogError($"Error while try show activate window with consumables = {ex}");
                return false;
            }
        }

        void Update()
        {
            // Runs only while the window is active. With 0.9 s left, the cast gives 0, so the
            // label shows 00:00 and the window closes in that same frame.
            timeToClose -= Time.deltaTime;
            if( (int)(timeToClose) != lastTimeValue)
            {
                this.lastTimeValue = (int)(timeToClose);
                // Pads single digits with a leading zero, so 7 gives "00:07" and 10 gives "00:10".
                this.textToClose.text = $"{Localization.Get("switch_character_resurrect", true)} 00:{(lastTimeValue > 9 ? lastTimeValue.ToString() : $"0{lastTimeValue}")}";
            }
            if (lastTimeValue <= 0)
            {
                TryDeactivate();
                SwitchCharacterVisualControl.TryShowSwitchBlock(false);
            }
        }

        private void TryDeactivate()
        {
            this.blockImage.SetActive(false);
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Casts only when the control aspect is a PlayerControlAspect; other aspect types do
        /// nothing. This method does not close the window.
        /// </summary>
        public void UseReviweConsumable()
        {
            try
            {
                if ((Client.Game?.Data?.Users?.GetCurrent()?.InGameUserModel?.GetUserObject() is IGameObject myCharacter))
                {
                    if (myCharacter.GetActiveAspect<IControlAspect>() is PlayerControlAspect playerControlAspect && playerControlAspect != null)
                    {
                        playerControlAspect.CastSkillById(ReviweConsumableId, null);
                    }
                }
            }
            catch(Exception ex)
            {
                Debug.LogError($"Error while try use reviwe consumable = {ex}");
            }
        }

        /// <summary>
        /// Closes the window the same way a timeout does.
        /// </summary>
        public void OpenCharacterSelectMenu()
        {
            TryDeactivate();
            SwitchCharacterVisualControl.TryShowSwitchBlock(false);
        }
    }
}
