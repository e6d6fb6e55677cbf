/*
 * Spawns a straight tracer from the gun's trace spawn point for each attempt that the base
 * controller permits, using the trace prefab from its own config. With a target, the direction
 * aims at the target with horizontal spread, and the length is the distance from the owner's
 * collider centre to the target. Without one, it fires along the face direction, or the spawn
 * point's forward when there is none. The length then comes from a physics raycast capped at the
 * gun's damage range, shortened by the optional corrector.
 */
using Core.GameLogic.Guns;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.FireAspects;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Visual.Guns.GunTraces
{
    public class GunLongRangeTracesController : GunTracesControllerBase
    {
        private readonly GunLongRangeTracesControllerConfig controllerConfig;

        public GunLongRangeTracesController(GunLongRangeTracesControllerConfig controllerConfig, GunVisualObject gun) : base(controllerConfig, gun)
        {
            this.controllerConfig = controllerConfig;
        }

        /// <summary>
        /// Nothing here depends on the owner, so an owner change needs no work.
        /// </summary>
        protected override void AfterChangeOwner()
        {
        }

        protected override void SpawnTrace(IGameObject target)
        {
            // Distances are measured from the collider centre while the trace is drawn from
            // spawnTransform; the corrector below removes the gap between those two points.
            Vector3 shootPosition = GetColliderCentr();
            Vector3 direction = spawnTransform.forward;

            float distance;
            if (target != null)
            {
                direction = GetSpread(MathHelper.CalculateTargetFireDirection(Owner, target));
                distance = MathHelper.Distance(shootPosition, target.Position);
            }
            else
            {
                var faceDirectionAspect = Owner.GetActiveAspect<IFaceDirectionAspect>();
                if (faceDirectionAspect != null)
                {
                    direction = GetSpread(faceDirectionAspect.FaceDirection);
                }

                distance = GetRayCastDistace(shootPosition, direction, gun.Gun.DamageRange);
                // Example: a raycast hit at 12 units with the spawn point 0.5 units from the
                // collider centre gives a trace 11.5 long; a result of zero or less spawns
                // nothing.
                distance -= CalculateDistanceCorrector();
            }

            if (distance > 0f)
            {
                var startPosition = spawnTransform.position;
                Vector3 endPosition = startPosition + direction * distance;

                // The trace is skipped only when the owner, the target and the end point are all
                // hidden by fog of war.
                if (!IsVisible(target, endPosition))
                {
                    return;
                }

                var tracer = Client.Game.GameObjectFactory.CreateObject(Vector3.zero, Quaternion.identity, controllerConfig.TracePrefab);
                // Only objects deriving from BaseTraceObject receive their endpoints; other
                // created objects are left at the origin.
                if (tracer is BaseTraceObject trace)
                {
                    trace.Initialize(startPosition, endPosition);
                }
            }
        }
    }
}
