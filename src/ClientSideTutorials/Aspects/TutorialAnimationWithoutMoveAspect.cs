/*
 * Swings a turret's horizontal facing back and forth while it is idle. CalculateDirection takes
 * the owner's direction with the height removed and turns it about the world up axis by the swing
 * angle kept in the base class. The build state from IBuildableObjectAspect and the base class's
 * fire-control aspect decide each frame whether the swing advances or eases back to zero. The
 * buildable aspect is looked up once in AllAspectsStarted, so it must be active on the owner by
 * then.
 */
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.BuildableObjects;
using Core.Shared.GameLogic.GameObjects;
using ClientSideTutorials.Scripts.Tutorial.Elements;
using UnityEngine;

namespace ClientSideTutorials.Aspects
{
    public class TutorialAnimationWithoutMoveAspect : AnimationWithoutMoveAspect
    {
        private IBuildableObjectAspect buildableTowerAspect;

        private TutorialAnimationWithoutMoveAspectConfig Config =>
            GetConfig<TutorialAnimationWithoutMoveAspectConfig>();

        protected override float RotationSpeed() => Config.RotationSpeed;

        protected override bool IsAnimateVertical() => Config.IsAnimateVertical;

        public override void AllAspectsStarted()
        {
            base.AllAspectsStarted();
            buildableTowerAspect = Owner.GetActiveAspect<IBuildableObjectAspect>();
        }

        protected override Vector3 CalculateDirection()
        {
            var direction = Owner.GetDirectionSmart();
            direction.y = 0;
            // With no fire-control aspect, or swinging switched off, the flat owner direction is
            // returned unrotated.
            if (FireControlAspect == null || !Config.RotateWhileNotShooting)
                return direction;
            // Because && binds tighter than ||, this reads as (not fully built) or firing or
            // swinging off or (firing blocked by the modificator). Any one of these halts the
            // swing.
            if (buildableTowerAspect != null && !buildableTowerAspect.IsFullyCreated ||
                FireControlAspect.IsFiring || !Config.RotateWhileNotShooting ||
                         FireControlAspect.IsAbleFiringModificator != null && !FireControlAspect.IsAbleFiringModificator.CurrentValue)
            {
                // While halted, the angle eases back to zero at RotationSpeed degrees per second.
                // At 25 and 60 fps that is about 0.42 degrees per frame.
                if (rotationAngle != 0f)
                {
                    rotationAngle = Mathf.MoveTowards(rotationAngle, 0, Config.RotationSpeed * Time.deltaTime);
                }
            }
            else
            {
                // RotateAngle gets the y bound while the angle grows and the x bound otherwise.
                RotateAngle(isAngleGrowing ? Config.RotationAngles.y : Config.RotationAngles.x);
            }

            // AngleAxis takes degrees, so an angle of 30 yaws the flat direction 30 degrees about
            // world up.
            direction = Quaternion.AngleAxis(rotationAngle, Vector3.up) * direction;
            return direction;
        }
    }
}
