/*
 * Plays the sounds of an object's life: an enter one-shot and a looping sound at start, plus
 * one-shots on death, on being sold and on request by custom id. It also follows affectors as they
 * are added to and removed from the object, playing each affector's start and end sounds and
 * keeping its loop sounds running in between. StartAspect subscribes to the optional death,
 * sellable and affector-receiving aspects and chooses the sound layer; Release unsubscribes and
 * stops every loop.
 */
namespace Core.GameLogic.Aspects
{
    using System;
    using System.Collections.Generic;
    using static Core.Client;
    using Configs;
    using Shared;
    using Shared.GameLogic.Aspects;
    using Shared.GameLogic.GameObjects;
    using global::Shared.UnityHelpers;
    using Shared.Visual.Sounds;

    public class SoundEffectAspect : BaseAspect, ISoundEffectAspect
    {
        public const string LAYER_EFFECTS = "Effects";
        public string Layer { get; private set; } = LAYER_EFFECTS;
        
        /// <summary>
        /// Loop started in OnStart; it is disposed on death and again on release.
        /// </summary>
        private IDisposable liveProccessSound;
        private IDeathAspect deathAspect;
        private ISellableAspect sallableAspect;
        private IReceiveAffectorAspect receiveAffectorAspect;
        /// <summary>
        /// Loop handles keyed by affector config, so affectors sharing a config share one entry.
        /// </summary>
        private readonly Dictionary<AffectorConfig, IDisposable> affectorProccessSounds = new Dictionary<AffectorConfig, IDisposable>();

        public SoundEffectAspect() { }

        private SoundEffectAspectConfig Config => GetConfig<SoundEffectAspectConfig>();

        public override void StartAspect()
        {
            // Each of these aspects is optional; a missing one only means its sounds never play.
            deathAspect = Owner.GetActiveAspect<IDeathAspect>();
            sallableAspect = Owner.GetActiveAspect<ISellableAspect>();
            receiveAffectorAspect = Owner.GetActiveAspect<IReceiveAffectorAspect>();
            if (deathAspect != null)
            {
                deathAspect.OnDeath += OnDeath;
            }
            if (sallableAspect != null)
            {
                sallableAspect.OnSold += OnSold;
            }
            if (receiveAffectorAspect != null)
            {
                receiveAffectorAspect.OnAddAffector += OnAddAffector;
                receiveAffectorAspect.OnRemoveAffector += OnRemoveAffector;
            }

            // Layer is "Effects", or "Effects.<SubLayerName>" when a sub-layer is set, and a
            // non-empty LayerName replaces either; SubLayerName "Hero" gives "Effects.Hero", but
            // adding LayerName "Music" gives "Music".
            Layer = string.IsNullOrEmpty(Config.SubLayerName) ? LAYER_EFFECTS : $"{LAYER_EFFECTS}.{Config.SubLayerName}";
            if (!string.IsNullOrEmpty(Config.LayerName))
            {
                Layer = Config.LayerName;
            }
            // Runs last so that the enter and loop sounds use the layer just chosen.
            OnStart();
        }

        private void OnAddAffector(IAffector affector)
        {
            var affectorConfig = affector.Config;
            if (!CheckAffector(affectorConfig))
            {
                return;
            }

            // A second add with the same config disposes the earlier loops before new ones start,
            // so they are not left running.
            if (affectorProccessSounds.ContainsKey(affectorConfig))
            {
                Debug.LogError("OnAddAffector принял дублированный аффектор... Я всё обработал, но это нормально?");
                affectorProccessSounds[affectorConfig].Dispose();
            }
            
            IDisposable proccessSound = null;
            // Every non-null sound config plays its start one-shot; those with loop clips also
            // start a loop, and Append folds each loop into one handle, starting from null.
            foreach (SoundAffectorConfig soundConfig in affectorConfig.SoundConfigs)
            {
                if (soundConfig != null)
                {
                    Game.SoundFactory.PlayOnce(soundConfig.OnStart, gameObject, Layer);
                    if (soundConfig.OnProccess.HasClips)
                    {
                        proccessSound = proccessSound.Append(Game.SoundFactory.PlayLoop(soundConfig.OnProccess, gameObject, Layer));
                    }
                }
            }

            // The entry is stored only if at least one loop was started.
            if (proccessSound != null)
            {
                affectorProccessSounds[affectorConfig] = proccessSound;
            }
        }

        private void OnRemoveAffector(IAffector affector)
        {
            var affectorConfig = affector.Config;
            if (!CheckAffector(affectorConfig))
            {
                return;
            }

            // Stops and forgets the config's loops before the end one-shots play.
            if (affectorProccessSounds.ContainsKey(affectorConfig))
            {
                affectorProccessSounds[affectorConfig].Dispose();
                affectorProccessSounds.Remove(affectorConfig);
            }
            
            foreach (SoundAffectorConfig soundConfig in affectorConfig.SoundConfigs)
            {
                if (soundConfig != null)
                {
                    // End sounds play at the object's current position, not on the object.
                    Game.SoundFactory.PlayOnce(soundConfig.OnEnd, transform.position, Layer);
                }
            }
        }

        private bool CheckAffector(AffectorConfig affectorConfig)
        {
            // Relies on the config's bool conversion, so a null config fails, as does one with no
            // sound config list.
            return affectorConfig && affectorConfig.SoundConfigs != null;
        }

        public override void Release()
        {
            if (deathAspect != null)
            {
                deathAspect.OnDeath -= OnDeath;
            }
            if (sallableAspect != null)
            {
                sallableAspect.OnSold -= OnSold;
            }
            if (receiveAffectorAspect != null)
            {
                receiveAffectorAspect.OnAddAffector -= OnAddAffector;
                receiveAffectorAspect.OnRemoveAffector -= OnRemoveAffector;
            }
            StopAndClear();
        }

        public void PlayCustomAudioClip(string id)
        {
            // Every entry with a matching id plays, so duplicate ids play several clips and an
            // unknown id plays none.
            foreach (AudioClipInfoWithId clipInfo in Config.CustomAudioEffects)
            {
                if (clipInfo.Id.Equals(id))
                {
                    Game.SoundFactory.PlayOnce(clipInfo.Clip, transform.position, Layer);
                }
            }
        }

        protected void OnStart()
        {
            Game.SoundFactory.PlayOnce(Config.AudioOnEnter, gameObject, Layer);
            liveProccessSound = Game.SoundFactory.PlayLoop(Config.AudioOnProccess, gameObject, Layer);
        }

        protected void OnDeath(IGameObject whoDead, IGameObject killer)
        {
            // Death ends the living loop and plays the death sound at the position rather than on
            // the object.
            liveProccessSound?.Dispose();
            Game.SoundFactory.PlayOnce(Config.AudioOnDeath, transform.position, Layer);
        }

        private void OnSold()
        {
            Game.SoundFactory.PlayOnce(Config.AudioOnSold, transform.position, Layer);     
        }

        private void StopAndClear()
        {
            liveProccessSound?.Dispose();
            // Expects every stored handle to be non-null, which holds because OnAddAffector stores
            // only non-null ones.
            foreach (IDisposable proccessSound in affectorProccessSounds.Values)
            {
                proccessSound.Dispose();
            }
            affectorProccessSounds.Clear();
        }
    }
}
