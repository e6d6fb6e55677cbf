/*
 * Turns skill state changes reported by the owner's cast-skills aspect into particles, special
 * animations, sounds and weapon-visibility switches. Each skill with a visual config gets a
 * SkillVisualState record that holds its current and previous state and the handle of its looping
 * cast sound. OnSkillStateChange updates that record and then runs the particle, animation, sound
 * and weapon steps, which decide what to do by comparing the two states. Entering Casting starts
 * the cast effects, and the next change away from Casting fires the use effects and ends the cast
 * loop. Release unsubscribes and disposes every loop still held.
 */
namespace Core.GameLogic.Aspects
{
    using Shared.GameLogic.Aspects;
    using Shared.GameLogic.Configures;
    using Shared.GameLogic.GameObjects;
    using global::Shared.UnityHelpers;
    using Shared.Visual;
    using Shared.Visual.Particles;
    using UnityEngine;
    using Debug = Core.Debug;
    using System;
    using System.Collections.Generic;
    using static Core.Client;
    using Core.Visual.Particles;
    using global::Core.GameLogic.Configures;
    using Shared.FogOfWar;
    using Shared.GameLogic.GameObjects;
    
    public class SkillVisualAspect : BaseAspect, ISkillVisualAspect
    {
        private const string LAYER_EFFECTS_SKILL = "Effects.Skill";
        /// <summary>
        /// Sound layer passed to every sound this aspect plays; nothing shown here changes it from
        /// the skill effects layer.
        /// </summary>
        private string Layer { get; set; } = LAYER_EFFECTS_SKILL;
        
        /// <summary>
        /// Per-skill record kept across state changes, so the steps can tell a transition into
        /// Casting from one out of it.
        /// </summary>
        protected class SkillVisualState
        {
            public SkillVisualConfig VisualConfig;
            public SkillState CurrentState;
            public SkillState PreviusState;
            /// <summary>
            /// Handle of the looping cast sound; it is disposed when the skill recasts, when it
            /// leaves Casting, or when the aspect is released.
            /// </summary>
            public IDisposable CastProccessSound;
        }
        /// <summary>
        /// Keyed by skill instance; entries are added the first time a skill changes state and are
        /// removed only all at once in Release.
        /// </summary>
        private readonly Dictionary<ISkill, SkillVisualState> visualStates = new Dictionary<ISkill, SkillVisualState>();
        
        public SkillVisualAspect()
        {
            
        }

        public override void AllAspectsStarted()
        {
            // Subscribes only after all aspects have started, so the cast-skills aspect is
            // available; the owner must have one, because the result is used without a null check.
            var castSkills = Owner.GetActiveAspect<ICastSkillsAspect>();
            castSkills.OnSkillStateChange += OnSkillStateChange;
        }

        public override void Release()
        {
            var castSkills = Owner.GetActiveAspect<ICastSkillsAspect>();
            castSkills.OnSkillStateChange -= OnSkillStateChange;
            
            // Stops any cast loop still playing, for example when the owner is released mid-cast,
            // before the records are dropped.
            foreach (SkillVisualState viaualState in visualStates.Values)
            {
                viaualState.CastProccessSound?.Dispose();                
            }
            visualStates.Clear();
        }
        
        protected void OnSkillStateChange(ISkill skill, SkillState state)
        {
            // Skills without a visual config are ignored entirely and get no record.
            if (skill.Config.VisualConfig == null)
                return;

            // A new record starts with PreviusState NotReady, so a skill whose first reported
            // state is Casting is treated as entering Casting rather than leaving it.
            if (!visualStates.ContainsKey(skill))
            {
                visualStates.Add(skill, new SkillVisualState()
                {
                    VisualConfig = skill.Config.VisualConfig,
                    CurrentState = skill.State,
                    PreviusState = SkillState.NotReady,
                });
            }

            // The state is read from skill.State, not from the state argument, and it is stored
            // before the steps run so that they see the new state.
            var visualState = visualStates[skill];
            visualState.CurrentState = skill.State;
            
            CastParticles(visualState);
            CastAnimations(visualState);
            CastSounds(visualState);
            SwitchVisualWeapon(visualState);
            
            // Saved only after all steps have run, so the next change compares against this one;
            // after Ready→Casting, a change to InCoolDown sees PreviusState Casting and fires the
            // use effects.
            visualState.PreviusState = skill.State;
        }

        protected void SwitchVisualWeapon(SkillVisualState visualState)
        {
            // Only skills configured to hide the weapon touch the gun visual aspect, which must
            // then exist on the owner.
            if(!visualState.VisualConfig.HideWeapon) return;
            var igvAspect = Owner.GetActiveAspect<IGunVisualAspect>();
            // Casting sets SwitchOffVisualWeapon to false and Ready sets it to true; cooldown and
            // NotReady leave the current value unchanged.
            switch (visualState.CurrentState)
            {
                case SkillState.Casting:
                    igvAspect.SwitchOffVisualWeapon = false;
                    break;
                case SkillState.InCoolDown:
                    break;
                case SkillState.Ready:
                    igvAspect.SwitchOffVisualWeapon = true;
                    break;
                case SkillState.NotReady:
                    break;
                default:
                    Debug.LogError("Not implemented Skill state!");
                    break;
            }
        }
        
        protected void CastParticles(SkillVisualState visualState)
        {
            // The cast particle spawns on every change into Casting.
            if (visualState.VisualConfig.CastParticle != null && visualState.CurrentState == SkillState.Casting)
            {
                SpawnParticle(visualState.VisualConfig.CastParticle, visualState.VisualConfig.SpawnParticleForCast);
            }

            // The use particle fires on the change out of Casting, whatever the new state is.
            if (visualState.VisualConfig.SkillUseParticle != null && visualState.PreviusState == SkillState.Casting)
            {
                SpawnParticle(visualState.VisualConfig.SkillUseParticle, 
                    visualState.VisualConfig.SpawnParticleForSkillUse);
                
                if (visualState.VisualConfig.CastParticle != null)
                {
                    // A cast particle whose options mark it for manual destruction is disposed
                    // here when the skill is used; one that destroys itself when it ends is left
                    // alone.
                    switch (visualState.VisualConfig.CastParticle.GetParticleOptions().Destroy)
                    {
                        case ParticleOptions.DestroyMode.ManualInstant:
                        case ParticleOptions.DestroyMode.ManualWhenEnd:
                            DisposeParticle(visualState.VisualConfig.CastParticle, visualState.VisualConfig.SpawnParticleForCast);
                            break;
                        case ParticleOptions.DestroyMode.AutoWhenEnd:
                            break;
                        default:
                            Debug.LogErrorVisuals("Не заиплеменченый тип дестроя партиклов");
                            break;
                    }
                }
            }
        }

        private void SpawnParticle(ParticleConfig particleConfig, SpawnParticleType type)
        {
            // InObject hands the particle to the owner's FX shower aspect and does nothing if that
            // aspect is absent; OnGround creates a standalone particle at the owner's position and
            // rotation, but only while the owner is visible through fog of war.
            switch (type)
            {
                case SpawnParticleType.InObject:
                    Owner.GetActiveAspect<IFxShowerAspect>()?.ShowFx(particleConfig);
                    break;
                case SpawnParticleType.OnGround:
                    if (IsVisible())
                    {
                        particleConfig.SimpleCreateParticleObject(transform.position, Owner.GetRotationSmart());   
                    }
                    break;
                default:
                    Debug.LogErrorVisuals("not implemented particle");
                    break;
            }
            
        }

        private void DisposeParticle(ParticleConfig particleConfig, SpawnParticleType type)
        {
            // Only InObject particles can be removed, through the FX shower aspect; ground
            // particles are not tracked, so a request to dispose one only logs an error.
            switch (type)
            {
                case SpawnParticleType.InObject:
                    Owner.GetActiveAspect<IFxShowerAspect>()?.DisposeFx(particleConfig);
                    break;
                case SpawnParticleType.OnGround:
                    Debug.LogErrorVisuals("Мануальные партиклы на земле, для скилов не поддерживаются(пока что)");
                    break;
                default:
                    Debug.LogErrorVisuals("not implemented particle");
                    break;
            }

        }
        
        protected void CastAnimations(SkillVisualState visualState)
        {
            // Needs both the special animation aspect and an animation set for the cast, resolved
            // through the owner's overrides; if either is missing, nothing is played or stopped.
            var speciailAnimationAspect = Owner.GetActiveAspect<IAnimationSpecialAspect>();
            if (speciailAnimationAspect == null)
                return;
            
            var animationConfig = Owner.GetOverrideForObject<SimpleAnimationsSetConfig>(visualState.VisualConfig.CastAnimationSet);
            if (animationConfig == null)
                return;
            
            // Casting starts the special animation and cooldown or Ready stops it; NotReady leaves
            // whatever is playing.
            switch (visualState.CurrentState)
            {
                case SkillState.Casting:
                    speciailAnimationAspect.PlaySpecialAnimation(animationConfig.AnimationsSet);
                    break;
                case SkillState.InCoolDown:
                case SkillState.Ready:
                    speciailAnimationAspect.StopSpecialAnimation(animationConfig.AnimationsSet);
                    break;
                case SkillState.NotReady:
                    break;
                default:
                    Debug.LogError("Not implemented Skill state!");
                    break;
            }
        }
        
        protected void CastSounds(SkillVisualState visualState)
        {
            // On entering Casting the cast one-shot plays if visible, any previous loop is
            // disposed so that two loops never overlap, and a new loop starts only if visible.
            if (visualState.CurrentState == SkillState.Casting)
            {
                var isVisible = IsVisible();
                if (isVisible)
                {
                    Game.SoundFactory.PlayOneShot(visualState.VisualConfig.OnCastSound, gameObject, Layer);
                }
                visualState.CastProccessSound?.Dispose();
                if (isVisible)
                {
                    visualState.CastProccessSound = Game.SoundFactory.PlayLoop(visualState.VisualConfig.CastLoopSound, gameObject, Layer);   
                }
            }

            // On leaving Casting the use one-shot plays if visible, and the cast loop is disposed
            // and cleared even if the owner is now hidden.
            if (visualState.PreviusState == SkillState.Casting)
            {
                if (IsVisible())
                {
                    Game.SoundFactory.PlayOneShot(visualState.VisualConfig.OnUseSound, gameObject, Layer);
                }
                
                visualState.CastProccessSound?.Dispose();
                visualState.CastProccessSound = null;
            }
        }

        private bool IsVisible()
        {
            // Prefers the owner's fog-of-war actor aspect; when the owner or that aspect is
            // missing, it falls back to whether the fog controller has revealed the owner's
            // position.
            return Owner?.GetActiveAspect<IFogOfWarActorAspect>()?.IsVisible ??
                   FogOfWarManager.FogController.IsRevealed(transform.position);
        }
    }
}
