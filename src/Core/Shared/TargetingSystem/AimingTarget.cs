/*
 * Candidate found by the aiming search: the game object, its angle from the facing direction and
 * its computed priority.
 */
using Core.Shared.GameLogic.GameObjects;

namespace Core.Shared.TargetingSystem
{
    public class AimingTarget
    {
        public float Angle;
        public IGameObject Target;
        public float Priority;

        public AimingTarget(float angle, IGameObject target, float priority)
        {
            Angle = angle;
            Target = target;
            Priority = priority;
        }
    }
}
