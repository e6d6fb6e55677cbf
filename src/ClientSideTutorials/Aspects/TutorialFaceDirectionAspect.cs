/*
 * Eases the owner's facing each frame toward a single target. Firing direction comes first. Next
 * is the direction to the grenade target while a grenade is thrown, then movement direction. Last
 * is a direction forced by SetFaceDirection. Nothing turns without a TutorialFireControlAspect.
 */
using Core;
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.FireAspects;
using Core.Shared.GameLogic.GameObjects;
using ClientSideTutorials.Scripts.Tutorial.Elements;
using UnityEngine;

namespace ClientSideTutorials.Aspects
{
    public class TutorialFaceDirectionAspect : BaseAspect, IFaceDirectionAspect
    {
        private IMovableAspect MovableAspect { get; set; }
        private TutorialFireControlAspect FiringAspect { get; set; }

        public Vector3 FaceDirection { get; private set; }

        /// <summary>
        /// Once set by SetFaceDirection it is never cleared, so the forced direction stays the last
        /// fallback.
        /// </summary>
        private bool forceMove;
        private Vector3 ForceDirection { get; set; }

        private TutorialFaceDirectionAspectConfig Config => GetConfig<TutorialFaceDirectionAspectConfig>();

        private TutorialCastSkillAspect tutorialCastSkillAspect;

        public override void AllAspectsStarted()
        {
            MovableAspect = Owner.GetActiveAspect<IMovableAspect>();
            // The as-cast gives null for a fire-control aspect of another type, which stops every
            // rotation.
            FiringAspect = Owner.GetActiveAspect<IFireControlAspect>() as TutorialFireControlAspect;
            tutorialCastSkillAspect = Owner.GetActiveAspect<ICastSkillsAspect>() as TutorialCastSkillAspect;
        }

        private void Update()
        {
            // A zero facing is replaced by +Z, so the lerp always starts from a usable direction.
            if (FaceDirection == Vector3.zero) FaceDirection = new Vector3(0f, 0f, 1f);
            if (FiringAspect == null) return;

            if (FiringAspect.IsFiring)
            {
                RotateFaceDirection(FiringAspect.FiringDirection);
                return;
            }

            // With no target from the handler, this falls through to movement.
            if (tutorialCastSkillAspect != null && tutorialCastSkillAspect.IsThrowGrenade)
            {
                var target = TutorialControlHandler.Instance.GetTarget();
                if (target != null)
                {
                    RotateFaceDirection(MathHelper.CalculateTargetFireDirection(Owner, target));
                    return;
                }
            }

            if (MovableAspect != null && MovableAspect.IsMoving)
            {
                RotateFaceDirection(MovableAspect.MovementDirection);
                return;
            }

            // Reached only when not firing, not aiming a grenade and not moving.
            if (forceMove)
            {
                RotateFaceDirection(ForceDirection);
            }
        }

        public override void Release()
        {
        }

        public void SetFaceDirection(Vector3 vector)
        {
            forceMove = true;
            ForceDirection = vector;
        }

        private void RotateFaceDirection(Vector3 destinationDirection)
        {
            // A zero target direction is skipped, so the facing holds still.
            if (destinationDirection == Vector3.zero)
            {
                return;
            }

            // The blend factor is speed times frame time: 15 at 60 fps gives 0.25 per frame.
            FaceDirection = MathHelper.DirectionLerp(FaceDirection, destinationDirection,
                Config.DirectionAngleSlerpSpeed * Time.deltaTime);
        }
    }
}
