/*
 * Turns an object's model toward the owner's horizontal facing every late frame, easing with Slerp
 * instead of snapping. A fire-control aspect is looked up in AllAspectsStarted. Until then, or
 * when the config disables rotating while not shooting, the plain facing is used. Otherwise, while
 * the object is idle, a sweep angle swings back and forth about the vertical axis and is added to
 * the facing. While firing, or when a firing or rotation modifier is off, the sweep eases back to
 * zero. When vertical animation is enabled, the pitch of the facing goes to the animator.
 */
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Aspects.FireAspects;
using Core.Shared.GameLogic.GameObjects;
using JetBrains.Annotations;
using Shared.Core.PlayerGuns;
using System;
using UnityEngine;

namespace Core.GameLogic.Aspects
{
    public class AnimationWithoutMoveAspect : AnimationGunObserverAspect, IAnimationMoveAspect
    {
        /// <summary>
        /// Slerp rate per second: at deltaTime 0.02 the factor is 0.1, so the model covers a tenth
        /// of the remaining turn each frame.
        /// </summary>
        protected const float OCHISTKA_SOVESTI = 5.0f;

        /// <summary>
        /// Current sweep offset in degrees, applied about Vector3.up on top of the facing.
        /// </summary>
        protected float rotationAngle;
        /// <summary>
        /// Chooses the sweep target: RotationAngles.y while true, RotationAngles.x while false.
        /// </summary>
        protected bool isAngleGrowing = true;

        protected IFireControlAspect FireControlAspect { get; set; }

        private AnimationWithoutMoveAspectConfig Config
        {
            get { return GetConfig<AnimationWithoutMoveAspectConfig>(); }
        }

        protected override void OnVisualChange()
        {
            ClearCache();
            // Reapplies rotation at once for the new visual instead of waiting for the next
            // LateUpdate.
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
        }

        [UsedImplicitly]
        protected void LateUpdate()
        {
            UpdateRotation();
        }

        protected void UpdateRotation()
        {
            // Prefers the animator's transform and falls back to the owner's visual root.
            Transform model = animator?.transform ?? (Owner?.VisualRootTransform)?.transform;
            Vector3 newRotationVector = CalculateDirection();
            model.forward = Vector3.Slerp(model.forward, newRotationVector, OCHISTKA_SOVESTI * Time.deltaTime);

            UpdatePoseDirection();
        }

        protected virtual Vector3 CalculateDirection()
        {
            Vector3 newRotationVector = Owner.GetDirectionSmart();

            // Dropping y keeps the turn horizontal; pitch is sent to the animator in
            // UpdatePoseDirection instead.
            newRotationVector.y = 0;

            if (FireControlAspect == null || !Config.RotateWhileNotShooting)
            {
                return newRotationVector;
            }

            if (FireControlAspect.IsFiring || !Config.RotateWhileNotShooting ||
                FireControlAspect.IsAbleFiringModificator?.CurrentValue == false ||
                FireControlAspect.IsAbleRotationAndFiringModificator?.CurrentValue == false)
            {
                if (rotationAngle != 0f)
                {
                    // Eases the sweep back to zero at RotationSpeed degrees per second, so the
                    // model returns to the plain facing.
                    rotationAngle = Mathf.MoveTowards(rotationAngle, 0, (Config.RotationSpeed * Time.deltaTime));
                }
            }
            else
            {
                // With RotationAngles (-30, 30), the angle climbs to 30, flips, falls to -30,
                // flips again, and so on.
                RotateAngle(isAngleGrowing ? Config.RotationAngles.y : Config.RotationAngles.x);
            }

            newRotationVector = Quaternion.AngleAxis(rotationAngle, Vector3.up) * newRotationVector;

            return newRotationVector;
        }

        protected void RotateAngle(float destinationAngle)
        {
            rotationAngle = Mathf.MoveTowards(rotationAngle, destinationAngle, RotationSpeed() * Time.deltaTime);

            // MoveTowards lands exactly on the target, so the direction flips on the frame the end
            // of the sweep is reached.
            if (Math.Abs(rotationAngle - destinationAngle) < 0.1f)
            {
                isAngleGrowing = !isAngleGrowing;
            }
        }

        protected void UpdatePoseDirection()
        {
            if (!IsAnimateVertical() || !animatorIsReady)
            {
                return;
            }

            Vector3 normalized = Owner.GetDirectionSmart().normalized;
            // The normalized y lies between -1 and 1: -1 points straight down and 1 straight up.
            animator.SetFloat(AnimationAspect.ANIMATOR_ATTACK_UP_SHOTING, normalized.y);
        }

        protected virtual float RotationSpeed()
        {
            return Config.RotationSpeed;
        }

        protected virtual bool IsAnimateVertical()
        {
            return Config.IsAnimateVertical;
        }
    }
}
