/*
 * Holds the shared logic for gun tracer visuals: it tracks fire phases, decides when a tracer may
 * spawn, and leaves drawing to SpawnTrace in subclasses. In EachShot mode it attempts a tracer on
 * every StartAttack phase. In OncePerFrame mode OnUpdate attempts one each frame between StartFire
 * and StopFire or StartReloading. TryShoot throttles all attempts by MinSpawnDelay, and either
 * aims at each live target from the fire-control aspect or spawns one untargeted tracer.
 */
using Core.GameLogic.Guns;
using Core.Shared.GameLogic.Aspects.FireAspects;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Visual.Guns.GunTraces
{
    public abstract class GunTracesControllerBase : GunVisualPartBase
    {
        /// <summary>
        /// Name of the descendant transform searched for under the owner to find where tracers
        /// start.
        /// </summary>
        public const string TRACES_SPAWN_POINT = "TracesSpawnPoint";
        protected readonly Transform spawnTransform;
        protected readonly GunVisualObject gun;

        private readonly GunTracesControllerBaseConfig controllerConfig;

        private bool isFiring;
        private float nextPermitSpawnTime;


        protected GunTracesControllerBase(GunTracesControllerBaseConfig controllerConfig, GunVisualObject gun) : base(gun, controllerConfig)
        {
            this.controllerConfig = controllerConfig;
            this.gun = gun;
            // Resolved once from the owner that the base constructor assigned; the field is
            // readonly, so a later owner change does not move the spawn point.
            this.spawnTransform = GetTracesSpawnTransform();
        }

        public static Transform GetTracesSpawnTransform(IGameObject owner, GunVisualObject gun)
        {
            // Falls back to the gun's own transform when the owner has no such descendant.
            return owner.transform.FindDescendentTransform(TRACES_SPAWN_POINT, true) ?? gun.transform;
        }

        /// <summary>
        /// Returns the distance to the first collider hit within maxDistance, or maxDistance when
        /// nothing is hit, so the result never exceeds maxDistance.
        /// </summary>
        public static float GetRayCastDistace(Vector3 startPoint, Vector3 direction, float maxDistance)
        {
            var ray = new Ray(startPoint, direction);
            if (Physics.Raycast(ray, out var hit, maxDistance))
            {
                return hit.distance;
            }

            return maxDistance;
        }

        protected override void OnRelease()
        {
        }

        protected override void OnDisableGun()
        {
        }

        /// <summary>
        /// Shoot, FinishReloading and BreakReloading are accepted without effect; any other phase
        /// logs an error.
        /// </summary>
        protected override void OnFirePhaseChanged(FirePhase newPhase)
        {
            switch (newPhase)
            {
                case FirePhase.StopFire:
                case FirePhase.StartReloading:
                    isFiring = false;
                    break;
                case FirePhase.StartFire:
                    isFiring = true;
                    break;
                case FirePhase.StartAttack:
                    if (controllerConfig.SpawnType == TracesSpawnType.EachShot)
                    {
                        TryShoot();
                    }
                    break;
                case FirePhase.FinishReloading:
                case FirePhase.Shoot:
                case FirePhase.BreakReloading:
                    break;
                default:
                    Debug.LogError($"Not implemented {nameof(FirePhase)}: {newPhase}");
                    break;
            }
        }

        protected override void OnUpdate()
        {
            if (isFiring && controllerConfig.SpawnType == TracesSpawnType.OncePerFrame)
            {
                TryShoot();
            }
        }

        protected abstract void SpawnTrace(IGameObject target);

        /// <summary>
        /// When the config enables it, returns the distance between the trace spawn point and the
        /// owner's collider centre; otherwise returns 0.
        /// </summary>
        protected float CalculateDistanceCorrector()
        {
            if (controllerConfig.RayCastDistanceCorrector)
            {
                return (spawnTransform.position - GetColliderCentr()).magnitude;
            }

            return 0f;
        }

        protected Transform GetTracesSpawnTransform()
        {
            return GetTracesSpawnTransform(Owner, gun);
        }

        protected Vector3 GetColliderCentr()
        {
            // Falls back to the owner's position when it has no collider.
            return Owner.Collider?.bounds.center ?? Owner.Position;
        }

        protected void TryShoot()
        {
            // Example: with MinSpawnDelay 0.1 and an attempt at time 5.0, calls before 5.1 do
            // nothing. The delay restarts after every attempt, even one that drew nothing.
            if (Time.time < nextPermitSpawnTime)
            {
                return;
            }

            if (controllerConfig.ShootToTarget)
            {
                var aspect = Owner.GetActiveAspect<IFireControlAspect>();
                // A missing fire-control aspect or target list still gives one untargeted tracer;
                // null or destroyed targets are skipped, so a list of dead targets spawns none.
                if (aspect?.Targets == null)
                {
                    SpawnTrace(null);
                }
                else
                {
                    foreach (var target in aspect.Targets)
                    {
                        if (target == null || target.IsDestroyed)
                            continue;

                        SpawnTrace(target);
                    }
                }
            }
            else
            {
                SpawnTrace(null);
            }

            nextPermitSpawnTime = Time.time + controllerConfig.MinSpawnDelay;
        }

        protected Vector3 GetSpread(Vector3 direaction)
        {
            // Applies the configured spread angle through MathHelper.SpreadHoriontal.
            return MathHelper.SpreadHoriontal(direaction, controllerConfig.SpreadAngel);
        }
    }
}
