/*
 * Declares the tutorial cast-skill config and the aspect it creates. CastTutorialSkill spawns the
 * effect through TutorialControlHandler. For the flame grenade it also raises IsThrowGrenade,
 * which TutorialFaceDirectionAspect reads to aim. SkillCommonPart then spends rage, builds the
 * skill from its config id, marks it Casting and raises OnSkillStateChange. The other
 * ICastSkillsAspect members return null or do nothing.
 */
using System;
using Core;
using Core.GameLogic.Aspects;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Configures;
using Core.Shared.GameLogic.GameObjects;
using ClientSideTutorials.Aspects.ClientSideTutorials.Aspects;
using ClientSideTutorials.Scripts.Tutorial.Elements;
using Shared.UnityHelpers.NetworkExtension;
using UnityEngine;
using ISerializer = Shared.UnityHelpers.NetworkExtension.ISerializer;
using UnityEngine.Networking;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    /// <summary>
    /// Binds ICastSkillsAspect to TutorialCastSkillAspect.
    /// </summary>
    [Serializable]
    [CreateAssetMenu(fileName = "TutorialCastSkillAspectConfig", menuName = "Configs/AspectConfigs/CastSkillAspectConfigs/TutorialCastSkillAspectConfig")]
    public class TutorialCastSkillAspectConfig : AspectConfigBase<ICastSkillsAspect, global::ClientSideTutorials.Aspects.TutorialCastSkillAspect>
    {
    }
}

namespace ClientSideTutorials.Aspects
{
    public class TutorialCastSkillAspect : BaseAspect, ICastSkillsAspect
    {
        /// <summary>
        /// Both modificators are getter-only and never assigned, so they stay null.
        /// </summary>
        public ComplexFloatValue SkillReloadingModificator { get; }
        public ComplexFloatValue GlobalCoolDownModificator { get; }

        private TutorialRageAspect rageAspect;

        public override void Release()
        {
        }

        public void OnDeserialize(NetworkReader networkReader, bool isInitialState)
        {
        }

        public ISkill GetSkill(string skillId)
        {
            return null;
        }
        
        public Action<ISkill, SkillState> OnSkillStateChange { get; set; }

        private TutorialRageAspect RageAspect
        {
            // The explicit cast needs the active rage aspect to be a TutorialRageAspect. A null
            // lookup is retried on the next read.
            get { return rageAspect != null ? rageAspect : rageAspect = (TutorialRageAspect) Owner.GetActiveAspect<IRageAspect>(); }
        }

        public Action<CastSkillProccesStage, ICastSkillProcces> OnCastSkillProccesStage { get; set; }

        /// <summary>
        /// Stays true from the grenade cast until the inner delayed callback clears it.
        /// </summary>
        public bool IsThrowGrenade { get; private set; }

        public void CastTutorialSkill(TutorialSkillsTypes skillType)
        {
            switch (skillType)
            {
                case TutorialSkillsTypes.Boomerang:
                    TutorialControlHandler.Instance.SpawnBoomerang();
                    SkillCommonPart("ability_tutor_instant_skill");
                    break;
                
                case TutorialSkillsTypes.FlameGrenade:
                    // Spawning waits on a 0.45 offset, while rage and the skill state are handled
                    // right away below.
                    IsThrowGrenade = true;
                    SharedSingletons.CoroutinesController.StartSimpleTimeOffsetCoroutine(() =>
                    {
                        // This is scheduled only when the outer callback runs, so its 1 offset
                        // counts from the spawn, not from the cast.
                        SharedSingletons.CoroutinesController.StartSimpleTimeOffsetCoroutine(() => IsThrowGrenade = false, 1);
                        TutorialControlHandler.Instance.SpawnFlameGrenade();
                    }, 0.45f);
                    SkillCommonPart("ability_tutor_skill");
                    break;
            }
        }

        /// <summary>
        /// A skill type not listed in the switch never reaches here, so it spends no rage.
        /// </summary>
        private void SkillCommonPart(string abilityId)
        {
            // The negative amount takes 30 rage for each cast.
            RageAspect.AddRage(-30);

            var skillConfig = SharedSingletons.ConfigsContainer.GetConfig<SkillConfig>(abilityId);
            var skill = skillConfig.Create(Owner);
            skill.SetState(SkillState.Casting);
            OnSkillStateChange?.Invoke(skill, SkillState.Casting);
        }
    }
}
