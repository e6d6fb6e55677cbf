/*
 * Drives a battle ability button for one skill of a unit. Initialize stores the unit and config,
 * sets the silence icon, picks a tutorial assistant, copies the icon onto the disabled overlay and
 * builds a watcher over CanCast with OnCanCastStateChanged as its handler. Each frame Update feeds
 * the assistant, polls the watcher and, during cooldown, refreshes the seconds counter and the
 * overlay fill. Subclasses change these rules by overriding CanCast, IsCooldown,
 * FindAssistantLogic and the cooldown display.
 */
using System.Linq;
using Assets.Scripts.UI.Common;
using Core;
using static Core.Client;
using Core.GameLogic.AI;
using Core.GameLogic.Aspects;
using Core.GameLogic.Configures.Skills;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Configures;
using Core.Shared.GameLogic.GameObjects;
using InGameTutorialsAssistants.AbilityAssistants;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Abilities
{
    public class UIAbilityButton : UIUnlockableButton
    {
        [SerializeField]
        [FormerlySerializedAs("disabledIcon")]
        protected Image DisabledIcon;

        [SerializeField]
        [FormerlySerializedAs("cooldownCounter")]
        protected Text CooldownCounter;

        [SerializeField] protected GameObject SilenceIcon;


        protected IGameObject UnitObject;
        protected SkillConfig SkillConfig;

        protected ChangeWatcher<bool> canCastWatcher;

        private ISkill cachedSkill;

        protected ISkill Skill
        {
            get
            {
                // Only a non-null result is cached, so a missing skill is looked up again on each
                // access.
                if (cachedSkill == null)
                    cachedSkill = UnitObject.GetSkill(SkillConfig);
                return cachedSkill;
            }
        }

        public virtual void Initialize(SkillConfig skillConfig, IGameObject unitObject)
        {
            UnitObject = unitObject;
            SkillConfig = skillConfig;

            Initialize(skillConfig?.PlayFabId);

            var unitIsSilenced = false;
            // The silence icon shows only when the unit's user object reports silence and the
            // skill carries the CanBeSilenced tag; a null config or tag list leaves it hidden.
            if (unitObject != null && unitObject.GetUserObject().GetActiveAspect<IUserUIAspect>().SilenceModificator.CurrentValue)
                if (skillConfig?.SkillTags != null
                    && skillConfig.SkillTags.Contains(SkillTags.CanBeSilenced))
                    unitIsSilenced = true;

            SilenceIcon?.SetActive(unitIsSilenced);
        
            FindAssistantLogic(skillConfig);

            // Without an icon, the overlay, counter and watcher are not set up here, and neither
            // is IsInteractable.
            if (!CurrentIcon)
                return;


			// The overlay copies the icon's position, size and sprite so that its fill covers the
			// icon exactly.
			DisabledIcon.rectTransform.anchoredPosition = CurrentIcon.rectTransform.anchoredPosition;
            DisabledIcon.rectTransform.sizeDelta = CurrentIcon.rectTransform.sizeDelta;
            DisabledIcon.sprite = CurrentIcon.sprite;

            CooldownCounter.text = string.Empty;
            CooldownCounter.enabled = false;

            if (unitObject != null)
	            canCastWatcher = new ChangeWatcher<bool>(CanCast, OnCanCastStateChanged);

	        IsInteractable = true;
            UpdateCooldownTimerAndProgressbar();
        }
        
        /// <summary>
        /// Walks the skills config three levels down, keeping entries whose state logic and skill
        /// type match the inspector fields. If this skill is listed there, estimatedLogic becomes
        /// the assistant. Only players at or below maxLevelToShowAssistant get one.
        /// </summary>
        protected virtual void FindAssistantLogic(SkillConfig elementConfig)
        {
            //для данного навыка - если есть что помочь с порядком использования - помогаем (неважно звездан или нет)
            if (estimatedLogic != null && PlayFabUserInfoCtrl.currentLevel <= maxLevelToShowAssistant)
            {
                foreach (SkillConfigWithType skillConfigWithType in configOfSkills.SkillConfigWithTypes)
                {
                    if (skillConfigWithType.StateLogic != skillReminderLogic) continue;
                    foreach (SkillsWithTypes skillsWithType in skillConfigWithType.SkillsWithTypes)
                    {
                        if (skillsWithType.SkillType != skillReminderType) continue; 
                        foreach (SkillsWithPriorities skillsWithPriority in skillsWithType.SkillsWithPriorities)
                        {
                            if (skillsWithPriority.SkillConfig != elementConfig)
                                continue;

                            assistantLogic = estimatedLogic;
                        }
                    }
                }
            }
        }
        
        //для данного навыка - если есть что помочь с порядком использования - помогаем (неважно звездан или нет)
        [UsedImplicitly]
        protected virtual void Update()
        {
            // This runs before the interactable check, so the assistant is updated even on an
            // inactive button.
            assistantLogic?.UpdateLogic(CanCast());
            
            if (!IsInteractable)
                return;

            canCastWatcher.CheckChanges();

            var isCooldown = IsCooldown();
            if (CooldownCounter.enabled != isCooldown)
                CooldownCounter.enabled = isCooldown;

            if (IsCooldown())
                UpdateCooldownTimerAndProgressbar();
        }
        
        protected virtual bool CanCast()
        {
            return !IsCooldown() && SkillIsReady();
        }

        protected virtual bool IsCooldown()
        {
            // A null skill makes the lifted comparison false, so a missing skill never counts as
            // cooling down; SkillIsReady likewise treats a missing skill as ready.
            return Skill?.CurrentCooldownTime > 0;
        }

        protected virtual bool SkillIsReady()
        {
            return Skill == null || Skill.IsReady;
        }

        protected virtual void OnCanCastStateChanged(bool canCast)
        {
            CurrentIcon.color = canCast ? Color.white : new Color(1, 1, 1, 0.4f);
            DisabledIcon.enabled = !canCast;
            // A blocked button gets a full overlay; during cooldown the refresh below replaces it
            // with the remaining fraction.
            DisabledIcon.fillAmount = canCast ? 0 : 1;

            if (IsCooldown())
                UpdateCooldownTimerAndProgressbar();
        }

        private int lastUpdateTime;

        protected virtual void UpdateCooldownTimerAndProgressbar()
        {
            if (Skill == null || UnitObject == null)
                return;

	        var currentCd = Skill.CurrentCooldownTime;
	        var fullCd = SkillConfig.CoolDownTime;

	        // The cast aspect is taken from the unit, or else from its user object; with neither,
	        // the refresh is logged and skipped.
	        var hasReloadAspect = UnitObject?.GetActiveAspect<ICastSkillsAspect>() ?? UnitObject?.GetUserObject()?.GetActiveAspect<ICastSkillsAspect>();
	        if (hasReloadAspect == null)
	        {
		        Core.Debug.LogError($"Some strange. ICastSkillAspect is null on UserObject - смерть и реконект?)");
		        return;
	        }

				var cdModificator = hasReloadAspect.SkillReloadingModificator.CurrentValue;
            
            // Truncates: 3.7 s left shows 3. The text changes only when this whole number does,
            // and 0 clears it.
            int currentTime = (int)currentCd;
            if (lastUpdateTime != currentTime)
            {
                lastUpdateTime = currentTime;
                CooldownCounter.text =  lastUpdateTime > 0 ? lastUpdateTime.ToString() : string.Empty;
            }

            // Remaining time over full cooldown scaled by the reload modifier: 3 s left of 10 s
            // with modifier 0.5 gives 3 / 5 = 0.6.
            DisabledIcon.fillAmount = currentCd / (fullCd * cdModificator);
        }

#region Assistant Elements

        [Header("Remind abilities elements")]
        protected AbilitiesTutorialAssistantSharedLogic assistantLogic;

        [SerializeField] private ConfigOfSkillsWithTypes configOfSkills;
        [SerializeField] private StateLogic skillReminderLogic;
        [SerializeField] private SkillType skillReminderType;
        [SerializeField] private AbilitiesTutorialAssistantSharedLogic estimatedLogic;
        
        /// <summary>
        /// Highest player level that still gets an assistant.
        /// </summary>
        [SerializeField] protected int maxLevelToShowAssistant = 50;


        #endregion
    }
}
