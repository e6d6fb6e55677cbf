/*
 * Spawns death effects and a corpse for the owner. This happens when the owner dies, or when
 * OnPreMorph fires with false. The spawn only happens while the object counts as visible. A
 * fog-of-war actor reporting invisible stops it, as does a camera aspect reporting the object
 * unseeable. Both handlers are hooked in StartAspect and unhooked in Release, and both steps look
 * up the death aspect on the owner.
 */
using Core.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Aspects.Visual;
using Core.Shared.GameLogic.GameObjects;
using Core.Shared.Visual;
using Core.Visual;
using UnityEngine;

namespace Core.GameLogic.Aspects
{
    public class CorpseAspect : BaseAspect, ICorpseAspect
    {
        private CorpseAspectConfig Config { get { return GetConfig<CorpseAspectConfig>(); } }

        public override void StartAspect()
        {
            Owner.GetActiveAspect<IDeathAspect>().OnDeath += OnDeath;
            Owner.OnPreMorph += OnPreMorph;
        }

        public override void Release()
        {
            Owner.GetActiveAspect<IDeathAspect>().OnDeath -= OnDeath;
            Owner.OnPreMorph -= OnPreMorph;
        }

        protected void OnDeath(IGameObject whoDead, IGameObject killer)
        {
            // A false result means the object is hidden, so nothing is spawned.
            if (!SkipInvisible())
            {
                return;
            }

            SpawnParticles(Config.OnDeathParticlesObjects);

            SpawnCorpse(Config.CorpseOptions);
        }

        protected void OnPreMorph(bool preMorph)
        {
            // Only the false notification spawns effects, using the pre-morph particle and corpse
            // options.
            if (preMorph == false)
            {
                if (!SkipInvisible())
                {
                    return;
                }

                SpawnParticles(Config.ParticlesObjectsOnPreMorph);
                SpawnCorpse(Config.CorpseOptionsOnPreMorph);
            }
        }

        /// <summary>
        /// Returns true when spawning may go ahead; missing fog actors or a missing camera count as
        /// visible.
        /// </summary>
        private bool SkipInvisible()
        {
            var fogActor = Owner.GetActiveAspect<IFogOfWarActorAspect>();
            if (fogActor != null && fogActor.IsVisible == false)
            {
                return false;
            }

            var ownerFogActor = Owner.GetActiveAspect<IFogOfWarActorAspect>();
            if (ownerFogActor != null && ownerFogActor.IsVisible == false)
            {
                return false;
            }

            // The result is null when no camera aspect instance exists, which counts as visible.
            bool? canSee = CameraVisualAspect.Instance?.IsSeeable(this);
            if (canSee != null && !(bool)canSee)
            {
                return false;
            }

            return true;
        }

        private void SpawnParticles(OffsetedParticleObject[] ParticlesObjects)
        {
            if (ParticlesObjects == null)
            {
                return;
            }

            for (int i = 0; i < ParticlesObjects.Length; i++)
            {
                OffsetedParticleObject particlesObject = ParticlesObjects[i];

                if (particlesObject == null)
                {
                    // Null entries are logged and skipped, so the other particles still spawn.
                    Debug.LogErrorVisuals("in CorpseAspect some particles iss missed! object: " + name);
                    continue;
                }

                // Particles are created at this transform and tagged with the owner's UserId.
                particlesObject.CreateParticles(transform, Owner.UserId);
            }
        }

        private void SpawnCorpse(CorpseOptions corpseOptions)
        {
            corpseOptions.Create(Owner);
        }
    }
}
