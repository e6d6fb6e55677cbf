/*
 * Animates a turret-like unit. At start it installs the default move set with playback speed 1. On
 * every LateUpdate it slerps the animator's facing toward the owner's direction, optionally adding
 * an idle sweep between two configured angles while the unit is not shooting. The forward and
 * magnitude floats are then set to 1 or 0 depending on whether firing and rotation are allowed.
 * Gun changes and fire phases are ignored, and a visual change clears the cache and re-applies the
 * rotation.
 */
using System;
using Core.GameLogic.Aspects;
using Core.GameLogic.Guns;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Aspects.FireAspects;
using Core.Shared.GameLogic.GameObjects;
using Core.Visual.Animations;
using Core.Visual.Particles;
using JetBrains.Annotations;
using Shared.Core.PlayerGuns;
using UnityEngine;

namespace Core.GameLogic.Aspects
{
    public class AnimationTowerMoveAspect : AnimationGunObserverAspect, IAnimationMoveAspect
    {
        private AnimationTowerMoveAspectConfig Config => GetConfig<AnimationTowerMoveAspectConfig>();

        protected IFireControlAspect FireControlAspect { get; set; }

        protected const float OCHISTKA_SOVESTI = 5f;
        protected bool isAngleGrowing = true;
        protected float rotationAngle;

        bool isActive = false;
        protected bool IsActive
        {
            // The setter writes both animator floats on every assignment, and UpdateActivity
            // assigns it every frame.
            get => isActive;
            set
            {
                isActive = value;
                if (isActive)
                {
                    animator.SetFloat(ANIMATOR_VELOCITY_Z, 1.0f);
                    animator.SetFloat(ANIMATOR_VELOCITY_MAGNITUDE, 1f);
                }
                else
                {
                    animator.SetFloat(ANIMATOR_VELOCITY_Z, 0f);
                    animator.SetFloat(ANIMATOR_VELOCITY_MAGNITUDE, 0f);
                }
            }
        }

        protected override void OnVisualChange()
        {
            ClearCache();
            UpdateRotation();
        }

        protected override void OnChangeGun(GunAnimationSnatchType snatchType)
        {
        }

        protected override void OnFirePhaseChanged(FirePhase newPhase)
        {
        }

        public override void AllAspectsStarted()
        {
            base.AllAspectsStarted();
            FireControlAspect = Owner.GetActiveAspect<IFireControlAspect>();
            SetAnimations();
            // Starts inactive. Without a fire control aspect, it stays that way because
            // UpdateActivity returns early.
            IsActive = false;
        }

        [UsedImplicitly]
        protected void LateUpdate()
        {
            UpdateRotation();
            UpdateActivity();
        }

        protected void SetAnimations()
        {
            unitBasicAnimator.ReplaceMove2D(Config.DefaultAnimationSet);
            animator.SetFloat(ANIMATOR_MOVE_ANIM_SPEED, 1f);
        }

        protected void UpdateActivity()
        {
            if (FireControlAspect == null)
                return;
            // The unit counts as active only when both firing and rotation are currently allowed.
            IsActive = FireControlAspect.IsAbleFiringModificator.CurrentValue && FireControlAspect.IsAbleRotationAndFiringModificator.CurrentValue;
        }

        protected void UpdateRotation()
        {
            var animatorTransform = animator?.transform ?? Owner?.VisualRootTransform?.transform;
            var direction = CalculateDirection();
            if (animatorTransform != null)
            {
                // Moves 5 × deltaTime of the remaining turn each frame, which is about 8% at 60
                // fps. The facing eases in rather than snapping.
                animatorTransform.forward = Vector3.Slerp(animatorTransform.forward, direction, 5 * Time.deltaTime);
            }

            UpdateUpPoseDirection();
        }

        protected virtual Vector3 CalculateDirection()
        {
            var direction = Owner.GetDirectionSmart();
            direction.y = 0;

            // Without fire control, or with rotation while idle turned off, the raw direction is
            // returned and rotationAngle is left unchanged.
            if (FireControlAspect == null || !Config.RotateWhileNotShooting)
                return direction;

            // While firing or blocked, the sweep angle eases back to 0 at RotationSpeed degrees
            // per second. A missing modifier counts as allowed.
            if (FireControlAspect.IsFiring || !Config.RotateWhileNotShooting || !(FireControlAspect.IsAbleFiringModificator?.CurrentValue ?? true) ||
                                                                                 !(FireControlAspect.IsAbleRotationAndFiringModificator?.CurrentValue ?? true))
            {
                if (rotationAngle != 0f)
                    rotationAngle = Mathf.MoveTowards(rotationAngle, 0, Config.RotationSpeed * Time.deltaTime);
            }
            else
            {
                // Idle sweeps head toward the y angle while growing and the x angle otherwise.
                RotateAngle(isAngleGrowing ? Config.RotationAngles.y : Config.RotationAngles.x);
            }

            // Adds the sweep as a rotation in degrees around world up.
            direction = Quaternion.AngleAxis(rotationAngle, Vector3.up) * direction;
            return direction;
        }

        protected void RotateAngle(float destinationAngle)
        {
            rotationAngle = Mathf.MoveTowards(rotationAngle, destinationAngle, Config.RotationSpeed * Time.deltaTime);
            // The direction flips within 0.1 of the target. For example, with angles (-30, 30) and
            // a speed of 60, a sweep from 0 reaches 30 after 0.5 s and then turns back toward -30.
            if (Math.Abs(rotationAngle - destinationAngle) < 0.1f)
                isAngleGrowing = !isAngleGrowing;
        }

        protected void UpdateUpPoseDirection()
        {
            if (!Config.IsAnimateVertical || !animatorIsReady)
                return;

            // The unflattened smart direction is used here, so its y gives the vertical aim in
            // -1..1.
            var dif = Owner.GetDirectionSmart().normalized;

            animator.SetFloat(ANIMATOR_ATTACK_UP_SHOTING, dif.y);
        }
    }
}
