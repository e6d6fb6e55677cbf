/*
 * Keeps at most one particle effect per ParticleConfig on the owner's visual root, tracked in
 * playingParticles under the config after the owner's override is applied. Effects come from
 * permanent particles in the config, from the particle lists of affectors added to the owner, and
 * from external ShowFx calls. Removing an affector disposes its effects only when no affector
 * still listed on the owner uses the same config. When the visual aspect reports changed FX
 * transforms, playing effects are re-attached to the visual root and finished ones are destroyed.
 * Effects that destroy themselves drop out through OnParticleDestroy.
 */
using Core.Visual;
using Core.Visual.Particles;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.GameObjects;
using Core.Shared.Visual;
using Core.Shared.Visual.Particles;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


namespace Core.GameLogic.Aspects
{
    public class FxShowerAspect : BaseAspect, IFxShowerAspect
    {
        /// <summary>
        /// The key is the config after override substitution, so ShowFx and DisposeFx substitute
        /// before every lookup, and OnParticleDestroy looks entries up by the particle's own
        /// config.
        /// </summary>
        private readonly Dictionary<ParticleConfig, IParticleObject> playingParticles = new Dictionary<ParticleConfig, IParticleObject>();

        private Core.GameLogic.Aspects.Configs.FxShowerAspectConfig Config => GetConfig<Core.GameLogic.Aspects.Configs.FxShowerAspectConfig>();

        public override void StartAspect()
        {
            var va = Owner.GetActiveAspect<IVisualAspect>();
            if (va != null)
                va.OnChangeFxTransforms += UpdateParticleTransforms;

            var rfxAspect = Owner.GetActiveAspect<IReceiveAffectorAspect>();
            if (rfxAspect != null)
            {
                rfxAspect.OnAddAffector += OnAddAffector;
                rfxAspect.OnRemoveAffector += OnRemoveAffector;
            }
        }

        /// <summary>
        /// Permanent effects are created here, after every aspect of the owner has started, not in
        /// StartAspect.
        /// </summary>
        public override void AllAspectsStarted()
        {
            CreatePermanentParticles();
        }

        /// <summary>
        /// Destroys all tracked effects before detaching from the affector events.
        /// </summary>
        public override void Release()
        {
            DestroyAllParticles();

            var rfxAspect = Owner.GetActiveAspect<IReceiveAffectorAspect>();
            if (rfxAspect != null)
            {
                rfxAspect.OnAddAffector -= OnAddAffector;
                rfxAspect.OnRemoveAffector -= OnRemoveAffector;
            }
        }

        protected void OnAddAffector(Shared.GameLogic.GameObjects.IAffector affector)
        {
            var affectorConfig = affector.Config;
            // Restart is false, so an effect already playing for a config keeps running.
            foreach (var particleConfig in affectorConfig.ParticleConfigs)
                ShowFx(particleConfig, false);
        }

        protected void OnRemoveAffector(Shared.GameLogic.GameObjects.IAffector affector)
        {
            var affectorConfig = affector.Config;
            foreach (var particleConfig in affectorConfig.ParticleConfigs)
            {
                var contains = false;
                // A config still used by any affector listed at this moment keeps its effect; only
                // unshared configs are disposed.
                foreach (var otherAffectorConfig in Owner.GetActiveAspect<IReceiveAffectorAspect>().AffectorsEnumerable)
                {
                    if (otherAffectorConfig.ParticleConfigs.Contains(particleConfig))
                    {
                        contains = true;
                        break;
                    }
                }

                if (contains == false)
                    DisposeFx(particleConfig);
            }
        }

        /// <summary>
        /// Cases: untracked config creates an effect; tracked and playing without restart does
        /// nothing; tracked and playing with restart stops and replays the same object; tracked but
        /// finished destroys it and creates a new one.
        /// </summary>
        public void ShowFx(ParticleConfig particleConfig, bool restart)
        {
            // The owner's override replaces the requested config, so the replacement becomes the
            // dictionary key.
            var replacedConfig = Owner.GetOverrideForObject(particleConfig);
            if (replacedConfig != null)
                particleConfig = replacedConfig;

            if (playingParticles.ContainsKey(particleConfig))
            {
                if (restart || playingParticles[particleConfig].IsPlaying == false)
                {
                    if (playingParticles[particleConfig].IsPlaying)
                    {
                        playingParticles[particleConfig].Stop();
                        playingParticles[particleConfig].Play();
                        return;
                    }
                    else
                    {
                        DestroyParticle(particleConfig);
                    }
                }
                else
                    return;
            }

            CreateParticle(particleConfig);
        }

        /// <summary>
        /// Does nothing for a config with no tracked effect.
        /// </summary>
        public void DisposeFx(ParticleConfig particleConfig)
        {
            var replacedConfig = Owner.GetOverrideForObject(particleConfig);
            if (replacedConfig != null)
                particleConfig = replacedConfig;

            if (!playingParticles.ContainsKey(particleConfig))
                return;

            DestroyParticle(particleConfig);
        }

        /**
         * vfx private 
         */
        private void CreateParticle(ParticleConfig particleConfig)
        {
            // Without a visual root nothing is created or tracked, so a later ShowFx for that
            // config tries again.
            var visualTransform = Owner.VisualRootTransform;
            if (visualTransform == null) {
                Debug.LogErrorVisuals("Нету визуал трансформа-а-а!");
                return;                
            }

            var particleObject = particleConfig.SimpleCreateParticleObject(visualTransform, -1);
            if (particleObject == null)
            {
                Debug.LogErrorVisuals($"Particle are null! He's config is {particleConfig}");
                return;
            }

            // Subscribed so that an effect that destroys itself removes its own entry.
            particleObject.OnParticleDestroy += OnParticleDestroy;
            // Add throws on a duplicate key, but ShowFx calls this only after finding no entry or
            // removing it.
            playingParticles.Add(particleConfig, particleObject);
        }

        private void DestroyParticle(ParticleConfig particleConfig)
        {
            if (playingParticles.ContainsKey(particleConfig))
            {
                // The handler is removed before Destroy, so if Destroy raises OnParticleDestroy it
                // does not act on an entry removed here.
                playingParticles[particleConfig].OnParticleDestroy -= OnParticleDestroy;
                playingParticles[particleConfig].Destroy();
                playingParticles.Remove(particleConfig);
            }
        }

        private void OnParticleDestroy(IParticleObject particleObject)
        {
            var config = particleObject.GetConfig();

            // An unknown config is logged and the handler stays subscribed.
            if (!playingParticles.ContainsKey(config))
            {
                Debug.LogError($"It's bug. Check this! Particle wrong selfdestroyed?");
                return;
            }

            particleObject.OnParticleDestroy -= OnParticleDestroy;
            playingParticles.Remove(config);
        }

        private void DestroyAllParticles()
        {
            foreach (var particle in playingParticles.Values)
            {
                particle.OnParticleDestroy -= OnParticleDestroy;
                particle.Destroy();
            }

            playingParticles.Clear();
        }

        private void DestroyNotPlayableParticles()
        {
            // Keys are collected first because DestroyParticle removes entries, and the dictionary
            // cannot change while it is enumerated.
            var playingParticlesKeys = new List<ParticleConfig>();
            foreach (var playingParticleKeyValue in playingParticles)
            {
                if (!playingParticleKeyValue.Value.IsPlaying)
                    playingParticlesKeys.Add(playingParticleKeyValue.Key);
            }

            foreach (var key in playingParticlesKeys)
                DestroyParticle(key);
        }

        private void CreatePermanentParticles()
        {
            if (Config.PermanentParticles == null)
                return;

            foreach (var particleConfig in Config.PermanentParticles)
                ShowFx(particleConfig, true);
        }

        private void UpdateParticleTransforms()
        {
            var needDestroyNotPlayable = false;

            foreach (var particleNamePair in playingParticles)
            {
                // Finished effects are only flagged inside the loop and removed afterwards for the
                // same enumeration reason.
                if (particleNamePair.Value.IsPlaying == false)
                {
                    needDestroyNotPlayable = true;
                    continue;
                }

                // Effects without a parent are left where they are; the rest are re-attached to
                // the current visual root together with their config.
                if (particleNamePair.Value.Parent == null)
                    continue;

                VisualTransformHelper.AddChild(Owner.VisualRootTransform, particleNamePair.Value, particleNamePair.Key);
            }

            if (needDestroyNotPlayable)
                DestroyNotPlayableParticles();
        }
    }
}
