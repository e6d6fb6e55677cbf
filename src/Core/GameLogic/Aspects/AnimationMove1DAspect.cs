/*
 * Feeds a one-dimensional locomotion animator. Every frame it turns the animator to the owner's
 * facing, measures how far the object moved since the previous frame and converts that into a
 * speed. The speed is then written to two animator floats, each clamped by its own config range.
 * While the animator is not ready, position tracking is reset instead.
 */
using System;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Visual.Animations;
using JetBrains.Annotations;
using UnityEngine;
using Zenject;

using Object = UnityEngine.Object;
using static Core.Shared.GameLogic.Aspects.Configs.AnimationMove1DAspectConfig;

namespace Core.GameLogic.Aspects
{
    public class AnimationMove1DAspect : AnimationAspect, IAnimationMoveAspect
    {
        private Vector3 lastPosition;
        private Vector3 velocityChange;

        float walkedDistance = 0f;
        float speedValue = 0f;
        
        public AnimationMove1DAspect()
        {
            velocityChange = Vector3.zero;
        }
        
        AnimationMove1DAspectConfig Config => GetConfig<AnimationMove1DAspectConfig>();
        
        [UsedImplicitly]
        protected void Start()
        {
            // Seeds lastPosition so the first measured frame does not count the distance from the
            // origin.
            ResetMoveParameters();
        }
        [UsedImplicitly]
        protected void Update()
        {
            UpdateMovement();
        }
        
        void SetNewGun()
        {
            Debug.LogErrorVisuals("Impliment meee");
        }
        
        private void UpdateMovement()
        {
            Debug.LogErrorVisuals("Move 1D not completed! Call the progerssss");
            
            if (!animatorIsReady)
            {
                // Keeps lastPosition current while waiting, so the first ready frame does not
                // register everything moved meanwhile as one step.
                ResetMoveParameters();
                return;
            }
            
            animator.transform.forward = Owner.GetActiveAspect<IFaceDirectionAspect>().FaceDirection;
            walkedDistance = MathHelper.Distance(transform.position, lastPosition, true);
            // Stored after measuring, so the next frame compares against this frame's position.
            lastPosition = transform.position;

            // The per-frame distance divided by the frame time, times the modifier, gives the speed. The two floats are
            // clamped to separate ranges from the config's x (min) and y (max).
            speedValue = Time.deltaTime > 0f ? walkedDistance / Time.deltaTime * Config.DefaultAnimationSet.MovementSpeedModificator : 0f;
            animator.SetFloat(ANIMATOR_VELOCITY_X, Mathf.Clamp(speedValue, Config.DefaultAnimationSet.VelocitySpeed.x, Config.DefaultAnimationSet.VelocitySpeed.y));
            animator.SetFloat(ANIMATOR_VELOCITY_MAGNITUDE, Mathf.Clamp(speedValue, Config.DefaultAnimationSet.AnimationSpeed.x, Config.DefaultAnimationSet.AnimationSpeed.y));
        }
        
        private void ResetMoveParameters()
        {
            lastPosition = transform.position;
            walkedDistance = 0.0f;
        }
    }
}
