/*
 * Chooses and drives a unit's attack animations from its gun and fire events.
 * AnimationGunObserverAspect subscribes to the fire control and visual aspects and turns each gun
 * or visual change into a snatch type, falling back to NaN. The attack aspect maps that type to an
 * animation set, installs it in unitBasicAnimator, caches which phases the set has and weights the
 * additive and override layers. Fire phases then set the animator's play and stop triggers and the
 * pose flag. Turning the pose off is delayed by a coroutine, and Update feeds the vertical aim
 * value every frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core.GameLogic.Aspects;
using Core.GameLogic.Guns;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using Core.Visual.Animations;
using Shared.Core.PlayerGuns;
using UnityEngine;
using Zenject;
using static Core.Visual.Animations.AttackAnimationsSet;
using Random = System.Random;

namespace Core.GameLogic.Aspects
{
    public class AnimationAttackAspect : AnimationGunObserverAspect, IAnimationAttackAspect
    {
        /// <summary>
        /// Copied from the current set in SetNewSet. They decide whether StartFire and StopFire
        /// drive a looping attack, or whether StartAttack plays a single shot.
        /// </summary>
        private bool startClip = false;
        private bool loopClip = false;
        private bool endClip = false;
        private bool hasPoseClip = false;
        
        /// <summary>
        /// Replaced by the set's GetNewState on every gun change and passed to SetNextAttack on
        /// each single-shot attack. Loop is only the value used before the first set arrives.
        /// </summary>
        private AttackAnimationsSetState setState = AttackAnimationsSetState.Loop;

        /// <summary>
        /// Null means the index has not been looked up yet. If the animator is missing, the lookup
        /// stays null, so it is retried on the next access and -1 is returned in the meantime.
        /// </summary>
        private int? additiveLayerIndex = null;
        private int? overrideLayerIndex = null;
        
        
        //We cant trust animator.IsInTransition()
        private Coroutine delayedPoseDisablingCoroutine = null;
        /// <summary>
        /// Time.time at the moment the pose was switched on. DelayedPoseDisabling measures
        /// ATTACK_TRANSITION_WAIT_TIME from this value.
        /// </summary>
        private float inPoseEnterTime = 0.0f; //for that reason
        
        private AnimationAttackAspectConfig Config => GetConfig<AnimationAttackAspectConfig>();
        
        private int AdditiveLayerIndex
        {
            get
            {
                if (additiveLayerIndex == null)
                    additiveLayerIndex = animator?.GetLayerIndex(ATTACK_LAYER_ADDITIVE_NAME);
                if (additiveLayerIndex != null)
                    return additiveLayerIndex.Value;
                return -1;
            }
        }
        
        private int OverrideLayerIndex
        {
            get
            {
                if (overrideLayerIndex == null)
                    overrideLayerIndex = animator?.GetLayerIndex(ATTACK_LAYER_OVERRIDE_NAME);
                if (overrideLayerIndex != null)
                    return overrideLayerIndex.Value;
                return -1;
            }
        }
        
        protected virtual void Update()
        {
            UpdatePoseDirection();
        }
        
        //AnimationObserverAspect
        protected override void OnVisualChange() { }
        
        protected override void OnChangeGun(GunAnimationSnatchType snatchType)
        {
            // With no usable gun the snatch type is NaN, so the config picks the set for that
            // case.
            SetNewSet(Config.GetAnimationsSet(snatchType));
        }

        private void SetNewSet(AttackAnimationsSet animationsSet)
        {
            // Without unitBasicAnimator nothing changes, and the phase flags keep describing the
            // previous set.
            if (unitBasicAnimator == null)
                return;
            unitBasicAnimator.ReplaceAttack(animationsSet);
            
            setState = animationsSet.GetNewState();
            
            startClip = animationsSet.HasStart;
            loopClip = animationsSet.HasLoop;
            endClip = animationsSet.HasEnd;
            hasPoseClip = animationsSet.HasPose;

            if (animator == null)
            {
                Debug.LogErrorVisuals($"Не получается взять аниматор в AnimationAttackAspect-е. object: {name} ");
                return;
            }
            
            // Each mix type gives weight 1 to at most one layer. A mix type that is neither
            // Additive nor Override leaves both layers at 0.
            animator.SetLayerWeight(AdditiveLayerIndex, animationsSet.AnimationMixType == AttackAnimationMixType.Additive ? 1 : 0);
            animator.SetLayerWeight(OverrideLayerIndex, animationsSet.AnimationMixType == AttackAnimationMixType.Override ? 1 : 0);
        }
        
        protected override void OnFirePhaseChanged(Shared.GameLogic.Aspects.FireAspects.FirePhase newPhase)
        {
            switch (newPhase)
            {
                case Shared.GameLogic.Aspects.FireAspects.FirePhase.StartFire:
                    // A looping set plays for the whole fire phase. The pose is switched on
                    // whether or not a loop exists.
                    if (loopClip)
                        StartAnim();
                    InPose = true;
                    break;
                case Shared.GameLogic.Aspects.FireAspects.FirePhase.StopFire:
                    if (loopClip)
                        StopAnim();
                    InPose = false;
                    break;
                case Shared.GameLogic.Aspects.FireAspects.FirePhase.StartAttack:
                {
                    // Single-shot sets have a start clip but no loop, and they are replayed once
                    // per attack after SetNextAttack chooses the state.
                    if (startClip && !loopClip)
                    {
                        unitBasicAnimator.SetNextAttack(setState);
                        StartAnim();
                    }

                    break;
                }
            }
        }

        #region Methods from AnimationAttackAspect
        /// <summary>
        /// The bools tell the animator which phases exist in the current set. Stop is reset before
        /// Play so that a stop trigger left unconsumed by an earlier StopAnim cannot cancel the new
        /// attack at once.
        /// </summary>
        private void StartAnim()
        {
            animator.SetBool(ANIMATOR_ATTACK_START, startClip);
            animator.SetBool(ANIMATOR_ATTACK_LOOP, loopClip);
            animator.SetBool(ANIMATOR_ATTACK_END, endClip);

            if (startClip || loopClip || endClip)
            {
                animator.ResetTrigger(ANIMATOR_ATTACK_STOP);
                animator.SetTrigger(ANIMATOR_ATTACK_PLAY);
            }
        }

        private void StopAnim()
        {
            animator?.ResetTrigger(ANIMATOR_ATTACK_PLAY);
            animator?.SetTrigger(ANIMATOR_ATTACK_STOP);
        }
        
        //Pose - базово выболняется, даже если пушка не стреляет. Используется, например для прицеливание земли. 
        private bool InPose
        {
            // The pose state lives only in the animator parameter. Without an animator, false is
            // reported, which makes UpdatePoseDirection take its not-in-pose branch.
            get
            {
                if (animator == null)
                {
                    Debug.LogError("Animator are null! It's necessary to fix it!");
                    return false;
                }
                return animator.GetBool(ANIMATOR_ATTACK_POSE);
            }
            set
            {
                // Switching the pose on takes effect at once and cancels a pending disable. A
                // quick StopFire then StartFire therefore keeps the pose without a flicker.
                if (value)
                {
                    animator.SetBool(ANIMATOR_ATTACK_POSE, true);
                    inPoseEnterTime = Time.time;
                    if (delayedPoseDisablingCoroutine != null)
                    {
                        StopCoroutine(delayedPoseDisablingCoroutine);
                        delayedPoseDisablingCoroutine = null;
                    }
                }
                else
                {
                    // Only one disabling coroutine runs at a time; repeated false assignments
                    // while it is pending do not restart the wait.
                    if (delayedPoseDisablingCoroutine == null)
                        delayedPoseDisablingCoroutine = StartCoroutine(DelayedPoseDisabling());
                }
            }
        }
        
        protected IEnumerator DelayedPoseDisabling()
        {
            //гарантирует, что вторая анимация проигралась
            var delta = ATTACK_TRANSITION_WAIT_TIME - (Time.time - inPoseEnterTime);
            // For example, with a wait time of 0.5 s and a pose entered 0.2 s ago, delta is 0.3 s.
            // If the wait has already passed, delta is not positive and no time is spent.
            if (delta > 0.0f)
                yield return new WaitForSeconds(delta); 
            
            // After that, it polls once per frame until the additive layer is in a state tagged
            // EMPTY_LAYER_TAG. It also stops polling if the animator goes away.
            while (animator != null && !animator.GetCurrentAnimatorStateInfo(AdditiveLayerIndex).IsTag(EMPTY_LAYER_TAG))
                yield return null;
            animator?.SetBool(ANIMATOR_ATTACK_POSE, false);
            // Clearing the handle lets the next false assignment start a fresh coroutine.
            delayedPoseDisablingCoroutine = null;
        }

        protected void UpdatePoseDirection()
        {
            if (!hasPoseClip)
                return;
            
            // Outside the pose, the vertical aim value is held at 0.
            if (!InPose)
            {
                animator?.SetFloat(ANIMATOR_ATTACK_UP_SHOTING, 0);
                return;
            }

            var aspect = Owner?.GetActiveAspect<IFaceDirectionAspect>();
            // Without a face direction aspect, the value keeps whatever was last written.
            if (aspect == null)
                return;

            var dif = aspect.FaceDirection.normalized;
            // This is the y of the normalized facing, in -1..1. For example, a facing of (1,1,0)
            // gives about 0.707.
            animator?.SetFloat(ANIMATOR_ATTACK_UP_SHOTING, dif.y);
        }
        #endregion
    }

    public abstract class AnimationGunObserverAspect : AnimationAspect
    {
        protected abstract void OnVisualChange();
        protected abstract void OnChangeGun(GunAnimationSnatchType snatchType);
        protected abstract void OnFirePhaseChanged(Shared.GameLogic.Aspects.FireAspects.FirePhase newPhase);

        //AllAspectsStarted is called only once
        public override void AllAspectsStarted()
        {
            base.AllAspectsStarted();
            
            // Without a fire control aspect, no fire phases or gun changes are received. Only the
            // initial resolution below and visual changes apply.
            var fireAspect = Owner.GetActiveAspect<Shared.GameLogic.Aspects.FireAspects.IFireControlAspect>();

            if (fireAspect != null)
            {
                fireAspect.OnFirePhaseChanged += OnFirePhaseChanged;
                fireAspect.OnChangeActiveGun += OnFireAspectChangeGun;
            }

            if (VisualAspect != null)
                VisualAspect.OnChangeVisual += OnVisualChangeInherit;
            
            // Resolves the gun once at start so a set is installed before any change event fires.
            // The argument is not read.
            OnFireAspectChangeGun(null);
        }

        public override void Release()
        {
            base.Release();
            var fireAspect = Owner.GetActiveAspect<Shared.GameLogic.Aspects.FireAspects.IFireControlAspect>();
            
            if (fireAspect != null)
            {
                fireAspect.OnFirePhaseChanged -= OnFirePhaseChanged;
                fireAspect.OnChangeActiveGun -= OnFireAspectChangeGun;
            }
            
            var visualAspect = Owner.GetActiveAspect<IVisualAspect>();
            
            if (visualAspect != null)
                visualAspect.OnChangeVisual -= OnVisualChangeInherit;
        }

        protected void OnVisualChangeInherit()
        {
            OnVisualChange();
            // A visual change can change the clothes and therefore the skin, so the snatch type is
            // resolved again.
            OnFireAspectChangeGun(null);
        }
        
        private void OnFireAspectChangeGun(IGun gun)
        {
            var equipment = Owner.GetActiveAspect<IEquipmentAspect>();
            // Follows the active gun, its config, the skin for the current clothes and its snatch
            // type. A null at any step gives NaN. The gun parameter is ignored in favour of the
            // fire control's ActiveGun.
            var snat = Owner.GetActiveAspect<Shared.GameLogic.Aspects.FireAspects.IFireControlAspect>()?.ActiveGun?.GunConfig?.GetSkin(equipment?.GetClothes())?.SnatchType;
            OnChangeGun(snat != null ? snat.Value : GunAnimationSnatchType.NaN);
        }
    }
}
