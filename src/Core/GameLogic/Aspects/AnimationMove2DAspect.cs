/*
 * Feeds a two-dimensional locomotion blend tree. On each gun or visual change it installs the move
 * set chosen by snatch type and adopts that set's target speed. In LateUpdate it turns the visual
 * root toward the movement or facing direction, then converts the world displacement since the
 * last frame into the animator's local XZ. That displacement is divided by the target speed,
 * smoothed, and written as clamped animator floats. A teleport moves lastPosition along with the
 * object, so the jump is not read as movement.
 */
using System;
using Core.GameLogic.Aspects;
using Core.GameLogic.Guns;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using Core.Visual.Animations;
using Core.Visual.Particles;
using JetBrains.Annotations;
using Shared.Core.PlayerGuns;
using UnityEngine;
using Zenject;
using static Core.Shared.GameLogic.Aspects.Configs.AnimationMove2DAspectConfig;
using Random = UnityEngine.Random;


namespace Core.GameLogic.Aspects
{
    public class AnimationMove2DAspect : AnimationGunObserverAspect, IAnimationMoveAspect
    {
        private Vector3 curentVelocity;
        private Vector3 lastPosition;
        private Vector3 velocityChange;

        float targetMovementSpeed;
        public AnimationMove2DAspect()
        {
            // Used until a set supplies a target speed above 0.01.
            targetMovementSpeed = 4.0f;
            curentVelocity = Vector3.zero;
            velocityChange = Vector3.zero;
        }
        AnimationMove2DAspectConfig Config => GetConfig<AnimationMove2DAspectConfig>();
        
        //AllAspectsStarted is called only once
        public override void AllAspectsStarted()
        {
            base.AllAspectsStarted();
            ResetMoveParameters();

            var moveAspect = Owner.GetActiveAspect<IMovableAspect>();
            if (moveAspect != null)
            {
                moveAspect.OnTeleported += OnTeleported;
            }
        }

        public override void Release()
        {
            base.Release();
            var moveAspect = Owner.GetActiveAspect<IMovableAspect>();
            if (moveAspect != null)
            {
                moveAspect.OnTeleported -= OnTeleported;
            }
        }
        
        //Use LateUpdate for any future logic (e.g. VisualLocomotion)
        [UsedImplicitly]
        protected void LateUpdate()
        {
            UpdateMovement();
        }
        
        protected override void OnVisualChange() { }
        
        protected override void OnFirePhaseChanged(Shared.GameLogic.Aspects.FireAspects.FirePhase newPhase) { }
        
        protected override void OnChangeGun(GunAnimationSnatchType snatchType)
        {
            SetNewSet(Config.GetMove2DAnimationsSet(snatchType));
        }

        /// <summary>
        /// Replaces animation clip to player animation controller
        /// </summary>
        private void SetNewSet(Move2DAnimationsSet animationsSet)
        {
            if (unitBasicAnimator == null)
                return;
            unitBasicAnimator.ReplaceMove2D(animationsSet);

            // A zero or near-zero target speed keeps the previous value, which also keeps the
            // later division away from zero.
            if (animationsSet.TargetMovementSpeed > 0.01f)
                targetMovementSpeed = animationsSet.TargetMovementSpeed;
        }

        private Vector3 GetDirection()
        {
            if (Config.UseRealMovingDirection)
            {
                // The real movement direction is only available from ClassicMovableAspect. Any
                // other movable falls back to the facing direction.
                var movable = Owner.GetActiveAspect<IMovableAspect>() as ClassicMovableAspect;
                if (movable != null)
                    return movable.RealMovementDirection;
            }

            return Owner.GetActiveAspect<IFaceDirectionAspect>().FaceDirection;
        }
        
        
        /// <summary>
        /// Updates animator parameters for Move2D animation.
        /// </summary>
        private void UpdateMovement()
        {
            if (!animatorIsReady)
            {
                ResetMoveParameters();
                return;
            }
            
            //Setup direction of rotation
            var direction = GetDirection();
            // Flattened so the model only turns around the vertical axis. A zero result leaves the
            // facing unchanged.
            direction.y = 0;
            
            if (direction != Vector3.zero)
            {
                // Falls back from the visual root to the animator's parent, and then to the
                // animator itself.
                var parentTransform = Owner?.VisualRootTransform?.transform;
                if (parentTransform == null)
                    parentTransform = animator.transform.parent ?? animator.transform;
                    
                parentTransform.forward = direction;
            }
            
            //Track position change
            var walkDistance = transform.position - lastPosition;
            lastPosition = transform.position;
            // Converted into the animator's local space, so x is sideways and z is forward
            // relative to where the model faces.
            walkDistance = animator.transform.InverseTransformVector(walkDistance);
            walkDistance.y = 0;
            
            // A zero frame time, such as while paused, skips the update. lastPosition has already
            // been advanced, so nothing piles up.
            if (Time.deltaTime <= 0f)
                return;
            // Normalizes to a fraction of target speed. For example, moving 0.08 units in 0.02 s
            // with a target of 4 gives 0.08 / (4 × 0.02) = 1, which is full speed.
            walkDistance /= targetMovementSpeed * Time.deltaTime;
                
            //Smooth result
            curentVelocity = Vector3.SmoothDamp(curentVelocity, walkDistance, ref velocityChange, 0.2f, float.MaxValue, Time.deltaTime);
            var speed = curentVelocity.magnitude;
            
            //Set to animator
            animator.SetFloat(ANIMATOR_VELOCITY_X, Mathf.Clamp(curentVelocity.x, -1.0f, 1.0f));
            animator.SetFloat(ANIMATOR_VELOCITY_Z, Mathf.Clamp(curentVelocity.z, -1.0f, 1.0f));
            animator.SetFloat(ANIMATOR_VELOCITY_MAGNITUDE, Mathf.Clamp(speed, 0f, 1.0f));
            // Playback speed never drops below 1. Only speeds above the target, with a magnitude
            // over 1, speed the clip up, to at most 3.
            animator.SetFloat(ANIMATOR_MOVE_ANIM_SPEED, Mathf.Clamp(speed, 1f, 3.0f));
        }
        
        private void ResetMoveParameters()
        {
            lastPosition = transform.position;
            curentVelocity = velocityChange = Vector3.zero;
        }
        
        private void OnTeleported()
        {
            lastPosition = transform.position;
        }
    }
}
