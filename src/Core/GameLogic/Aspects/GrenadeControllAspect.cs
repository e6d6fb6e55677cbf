/*
 * When the grenade touches an object on a configured ground layer, it switches to point-to-point
 * movement toward the nearest nav mesh position. AllAspectsStarted subscribes to the owner's
 * collision aspect and Release unsubscribes, so the collision aspect must be active at both
 * points. The movingToGround latch makes only the first ground contact count.
 */
using Core.GameLogic;
using Core.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;
using UnityEngine.AI;


namespace Core.GameLogic.Aspects
{
    public class GrenadeControllAspect : BaseAspect, IGrenadeControllAspect
    {
        /// <summary>
        /// Set on the first ground contact and cleared only in Release, even when no nav mesh point
        /// is found.
        /// </summary>
        private bool movingToGround = false;

        private GrenadeControllAspectConfig Config => GetConfig<GrenadeControllAspectConfig>();

        public override void AllAspectsStarted()
        {
            var collision = Owner.GetActiveAspect<ICollisionAspect>();
            if (collision != null)
            {
                collision.OnObjectEnter += OnObjectEnter;
            }
        }

        public override void Release()
        {
            movingToGround = false;
            
            var collision = Owner.GetActiveAspect<ICollisionAspect>();
            if (collision != null)
            {
                collision.OnObjectEnter -= OnObjectEnter; 
            }
        }

        private void OnObjectEnter(GameObject obj)
        {
            if (movingToGround)
            {
                return;
            }
            
            // Matches when the layer's bit is already in the mask: mask 0b1000 with layer 3 ORs to
            // 0b1000, unchanged, so it matches; layer 2 adds 0b0100 and fails.
            if (Config.GraundLayerMask == (Config.GraundLayerMask | (1 << obj.layer)))
            {
                MoveToGround();
            }
        }

        private void MoveToGround()
        {
            movingToGround = true;
            
            NavMeshHit hit = new NavMeshHit();

            int walkableLayerMask = 1 << 0;

            // Searches within 10 units of the owner in nav mesh area 0 only. On failure nothing
            // moves, and the latch prevents any retry.
            if (NavMesh.SamplePosition(
                Owner.Position,
                out hit,
                10,
                walkableLayerMask
            ))
            {
                Owner.SetActiveAspect<IMovableAspect, ToPointMovableAspect>();
                var moving = Owner.GetActiveAspect<IMovableAspect>();
                // The target is lifted 0.2 units above the sampled nav mesh point.
                moving.SetDestination(hit.position + Vector3.up * 0.2f, false);
            }
        }
    }
}
