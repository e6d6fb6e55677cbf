/*
 * Plays special animation sets triggered by affectors. When an affector is added, its animation
 * config is resolved through the owner's overrides and played. When one is removed, the same
 * lookup finds the set to stop. The aspect tracks the set currently playing, with default meaning
 * none. Stop requests are ignored for sets that have neither a loop nor an end phase, and the
 * set-specific variants only act when the set matches the current one.
 */
using Core.GameLogic.Guns;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using Core.Shared.Visual.Particles;
using Core.Visual.Animations;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.GameLogic.Aspects
{
    public class AnimationSpecialAspect : AnimationAspect, IAnimationSpecialAspect
    {
        public AnimationSpecialAspect()
        {
        }
        public override void StartAspect()
        {
            base.StartAspect();
            var affectorReceiver = Owner.GetActiveAspect<IReceiveAffectorAspect>();
            if (affectorReceiver != null)
            {
                affectorReceiver.OnAddAffector += OnAddAffector;
                affectorReceiver.OnRemoveAffector += OnRemoveAffector;
            }
            // Starts with no tracked set, so stop requests before any play do nothing.
            currentAnimationsSet = default(SimpleAnimationsSet);
        }

        public override void Release()
        {
            base.Release();
            var affectorReceiver = Owner.GetActiveAspect<IReceiveAffectorAspect>();
            if (affectorReceiver != null)
            {
                affectorReceiver.OnAddAffector -= OnAddAffector;
                affectorReceiver.OnRemoveAffector -= OnRemoveAffector;
            }
            currentAnimationsSet = default(SimpleAnimationsSet);
        }

        SimpleAnimationsSet currentAnimationsSet;


        public void PlaySpecialAnimation(SimpleAnimationsSet animationsSet)
        {
            // Replaces the tracked set, so later stop requests refer to the most recent animation.
            currentAnimationsSet = animationsSet;
            unitBasicAnimator.PlaySpecialAnimationSet(animationsSet);
        }

        public void StopSpecialAnimation()
        {
            // A set with neither a loop nor an end phase is not stopped. The call returns and the
            // tracked set is left as it is.
            if (!currentAnimationsSet.HasLoop && !currentAnimationsSet.HasEnd)
                return;
            BreakSpecialAnimation();
        }

        public void StopSpecialAnimation(SimpleAnimationsSet animationsSet)
        {
            if (!currentAnimationsSet.HasLoop && !currentAnimationsSet.HasEnd)
                return;
            BreakSpecialAnimation(animationsSet);
        }

        public void BreakSpecialAnimation()
        {
            unitBasicAnimator.StopSpecialAnimationSet();
            currentAnimationsSet = default(SimpleAnimationsSet);
        }

        public void BreakSpecialAnimation(SimpleAnimationsSet animationsSet)
        {
            // Only the current set is stopped. Removing an affector whose animation was already
            // replaced by a newer one leaves the newer one playing.
            if (!currentAnimationsSet.Equal(animationsSet))
                return;
            
            unitBasicAnimator.StopSpecialAnimationSet();
            currentAnimationsSet = default(SimpleAnimationsSet);
        }

        private void OnAddAffector(IAffector affector)
        {
            AffectorConfig cfg = affector.Config;
            SimpleAnimationsSetConfig animSetConfig = GetAnimSetConfig(cfg);
            // Unity object truthiness skips configs that are null or destroyed.
            if (animSetConfig)
            {
                PlaySpecialAnimation(animSetConfig.AnimationsSet);
            }
        }

        private void OnRemoveAffector(IAffector affector)
        {
            AffectorConfig cfg = affector.Config;
            SimpleAnimationsSetConfig animSetConfig = GetAnimSetConfig(cfg);
            if (animSetConfig)
            {
                StopSpecialAnimation(animSetConfig.AnimationsSet);
            }
        }

        private SimpleAnimationsSetConfig GetAnimSetConfig(AffectorConfig affectorConfig)
        {
            // Affectors without a config or without an animation config produce no special
            // animation.
            if (!affectorConfig || !affectorConfig.AnimationConfig)
                return null; // no animation config for special

            IOverridersContainer overridersContainer = Owner;
            // The owner may override the base animation config, so the looked-up override is what
            // gets played and compared.
            return overridersContainer.GetOverrideForObject<SimpleAnimationsSetConfig>(affectorConfig.AnimationConfig);
        }

        void UpdateState()
        {
        }
    }
}
