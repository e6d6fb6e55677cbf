/*
 * Spawns a standalone muzzle particle at each StartAttack phase, placed from the owner rather than
 * attached to the gun. No state is kept between spawns, which is why the other lifecycle overrides
 * are empty.
 */
using Core.GameLogic.Guns;
using Core.Shared.GameLogic.Aspects.FireAspects;

namespace Core.Visual.Guns.GunMuzzleFlash
{
    public class OutsideMuzzleFlash : GunVisualPartBase
    {
        private OutsideMuzzleFlashConfig config;

        public OutsideMuzzleFlash(GunVisualObject gun, OutsideMuzzleFlashConfig config) : base(gun, config)
        {
            this.config = config;
        }

        protected override void AfterChangeOwner()
        {
        }

        protected override void OnRelease()
        {
        }

        protected override void OnDisableGun()
        {
        }

        protected override void OnUpdate()
        {
        }

        protected override void OnFirePhaseChanged(FirePhase newPhase)
        {
            if (newPhase == FirePhase.StartAttack)
                SpawnParticle();
        }

        protected void SpawnParticle()
        {
            // Nothing spawns when no particle is configured or the owner is not visible.
            if (config.Particle == null)
                return;
            if (!IsVisible(Owner))
                return;

            UnityEngine.Vector3 pos;
            UnityEngine.Quaternion rotation;
            // With an offsets config, the position comes from that config, and the particle faces
            // the owner's face direction or, failing that, its transform forward. Without one, the
            // owner's position and rotation are used, with identity as the rotation fallback.
            if (config.OffcetsConfig != null)
            {
                var faceable = Owner.GetActiveAspect<Core.Shared.GameLogic.Aspects.IFaceDirectionAspect>();
                var direction = faceable?.FaceDirection ?? Owner.transform.forward;
                pos = config.OffcetsConfig.CalculateOffcet(Owner, direction);
                rotation = UnityEngine.Quaternion.LookRotation(direction);
            }
            else
            {
                pos = Owner.Position;
                rotation = Owner.transform?.rotation ?? UnityEngine.Quaternion.identity;
            }
            config.Particle.SimpleCreateParticleObject(pos, rotation);
        }
    }
}
