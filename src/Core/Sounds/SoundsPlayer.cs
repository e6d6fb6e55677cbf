using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Core.Sounds
{
    /// <summary>
    /// Layer for playable sounds. 
    /// </summary>
    public class SoundEffectsLayer : ISoundsPlayer
    {
        /// <summary>
        /// Period  for checking the audio is playing
        /// </summary>
        const float CHECK_PLAYING_END_PERIOD = .1f;

        private AudioSourceInfo sourceForShots;
        
        /// <summary>
        /// Allowed audio sources for this layer
        /// </summary>
        private List<AudioSourceInfo> sources = new List<AudioSourceInfo>();

        /// <summary>
        /// Hosts coroutines and the GameObject that receives this layer's AudioSources.
        /// </summary>
        private readonly SoundEffectsPlayer basedPlayer;

        public SoundEffectsLayer(SoundEffectsPlayer player, string layerName)
        {
            basedPlayer = player;
            Layer = layerName;
        }

        /// <summary>
        /// Layer
        /// </summary>
        public string Layer { get; }
        
        /// <summary>
        /// Layer`s volume
        /// </summary>
        public float Volume { get; set; } = 1F;
        
        
        /// <summary>
        /// Play an audio
        /// </summary>
        /// <param name="clip">Audio</param>
        /// <param name="loop">Should audio have loop</param>
        /// <param name="volume">Audio volume</param>
        /// <param name="callbackAction">Action will be happened when audio end play</param>
        public IDisposable Play(AudioClip clip, bool loop = false, float volume = 1, float pitch = 1f, Action callback = null)
        {
            // Reuses a source not currently playing, otherwise grows the list; sources are never
            // removed.
            var source = GetFreedomAudioSource();
            var disposable = source.Play(clip, loop, volume, pitch);

            if (callback != null)
            {
                // Watches the exact source used for this call until it ends.
                basedPlayer.StartCoroutine(CheckPlayingEnd(source.Source,  clip, callback));
            }

            return disposable;
        }

        
        /// <inheritdoc />
        public IDisposable PlayLoop(AudioClip clip, float volume = 1, float pitch = 1f)
        {
            return Play(clip, true, volume, pitch);
        }

        
        /// <inheritdoc />
        public IDisposable PlayOnce(AudioClip clip, float volume = 1, float pitch = 1f, Action callback = null)
        {
            return Play(clip, false, volume, pitch, callback);
        }


        /// <inheritdoc />
        public void PlayOneShot(AudioClip clip, float volume = 1)
        {
            GetAudioSourceForShots().PlayOneShot(clip, volume);
        }

        /// <inheritdoc />
        public void Stop()
        {
            foreach (var audioSource in sources)
            {
                audioSource.Stop();
            }

            // The one-shot source is created only on demand, so it may still be null.
            sourceForShots?.Stop();
        }
        
        /// <summary>
        /// Find an audio source which is freedom for playing
        /// </summary>
        /// <returns></returns>
        private AudioSourceInfo GetFreedomAudioSource()
        {
            foreach (var source in sources)
            {
                if (!source.IsPlaying)
                {
                    return source;
                }
            }

            return AddAudioSource();
        }

        /// <summary>
        /// Add an audio source
        /// </summary>
        /// <returns></returns>
        private AudioSourceInfo AddAudioSource()
        {
            var audioSource = new AudioSourceInfo(this);
            sources.Add(audioSource);
            return audioSource;
        }

        /// <summary>
        /// Get an audio source for using OneShot method. If null create audio source.
        /// </summary>
        /// <returns></returns>
        private AudioSourceInfo GetAudioSourceForShots()
        {
            // A single dedicated source per layer so one-shots never take a source from Play.
            return sourceForShots ??
                   (sourceForShots = new AudioSourceInfo(this));
        }

        /// <summary>
        /// Check the source of audio if playing end. Run - until is play; or callback method 
        /// </summary>
        /// <param name="source"></param>
        /// <param name="clip">Audio that played</param>
        /// <param name="callbackAction">Callback</param>
        /// <returns></returns>
        public IEnumerator CheckPlayingEnd(AudioSource source, AudioClip clip, Action callbackAction)
        {
            while (true)
            {
                yield return new WaitForSeconds(CHECK_PLAYING_END_PERIOD);
                // Looped sources are treated as ended at once so the callback cannot wait forever;
                // stopped or finished sources end the loop too.
                if (source.loop || !source.isPlaying || source.clip != clip)
                    break;
            }

            callbackAction?.Invoke();
        }

        /// <summary>
        /// Class wrapped for an allowed audio source
        /// </summary>
        private class AudioSourceInfo
        {
            private readonly SoundEffectsLayer layer;

            public AudioSourceInfo(SoundEffectsLayer basedLayer)
            {
                layer = basedLayer;
                Source = Client.Game.SoundFactory.AddAudioSource(basedLayer.basedPlayer.gameObject, layer.Layer);
                Source.playOnAwake = false;
                // Starts at the layer volume; Play later scales it by the per-call volume.
                Source.volume = BaseVolume;
            }

            public AudioSource Source { get; }

            /// <summary>
            /// Is the audio playing
            /// </summary>
            public bool IsPlaying => Source.isPlaying;

            /// <summary>
            /// Is the audio looping
            /// </summary>
            public bool IsLooped => Source.loop;

            /// <summary>
            /// Is using for shots
            /// </summary>
            public bool IsForShots => layer.sourceForShots == this;

            /// <summary>
            /// Volume for audio sources at a layer
            /// </summary>
            private float BaseVolume => layer.Volume;

            /// <summary>
            /// Play audio via OneShot method
            /// </summary>
            /// <param name="clip"></param>
            /// <param name="volume">Audio volume</param>
            public void PlayOneShot(AudioClip clip, float volume = 1)
            {
                // Clears looping and resets to layer volume so a reused source carries no state
                // from earlier Play calls.
                Source.loop = false;
                Source.volume = BaseVolume;
                Source.clip = clip;
                Source.PlayOneShot(clip, volume);
            }

            /// <summary>
            /// Play a audio
            /// </summary>
            /// <param name="clip">Audio</param>
            /// <param name="loop">Should audio have loop</param>
            /// <param name="volume">Audio volume</param>
            public IDisposable Play(AudioClip clip, bool loop = false, float volume = 1, float pitch = 1f)
            {
                Source.clip = clip;
                Source.loop = loop;
                Source.pitch = pitch;
                Source.volume = BaseVolume * volume;
                // A null clip still returns a handle but nothing starts.
                if (clip != null)
                    Source.Play();
                return new AudioDisposable(this, clip);
            }

            public void Stop()
            {
                Source.Stop();
                Source.clip = null;
            }

            private class AudioDisposable : IDisposable
            {
                private readonly AudioSourceInfo info;
                private readonly AudioClip clip;
                
                public AudioDisposable(AudioSourceInfo sourceInfo, AudioClip clip)
                {
                    info = sourceInfo;
                    this.clip = clip;
                }

                public void Dispose() {
                    // Stops only if the source still holds this clip, so a stale handle cannot cut
                    // a later sound on a reused source.
                    if(info.Source != null && info.Source.clip == clip)
                        info.Stop();
                }
            }

        }

    }

    public class SoundEffectsPlayer : MonoBehaviour, ISoundsPlayer
    {
        /// <summary>
        /// A name of a based layer
        /// </summary>
        public string Layer { get; private set; } = SoundEffectsFactory.LAYER_DEFAULT;
        /// <summary>
        /// Player's main layer, fetched by name on each access.
        /// </summary>
        private ISoundsPlayer defaultLayer => GetLayer(Layer);

        private readonly Dictionary<string, SoundEffectsLayer> soundLayers = new Dictionary<string, SoundEffectsLayer>();
        
        /// <inheritdoc />
        public float Volume
        {
            get => defaultLayer.Volume;
            set => defaultLayer.Volume = value;
        }

        /// <inheritdoc />
        public IDisposable PlayLoop(AudioClip clip, float volume = 1, float pitch = 1f) => defaultLayer.PlayLoop(clip, volume, pitch);

        /// <inheritdoc />
        public IDisposable PlayOnce(AudioClip clip, float volume = 1, float pitch = 1f, Action callback = null) =>
            defaultLayer.PlayOnce(clip, volume, pitch, callback);

        /// <inheritdoc />
        public void PlayOneShot(AudioClip clip, float volume = 1)
            => defaultLayer.PlayOneShot(clip, volume);

        /// <inheritdoc />
        public void Stop()
            => defaultLayer.Stop();
        
        /// <summary>
        /// Get a layer (last allowable filter).
        /// Example: "BaseFilter.Ally.AttackDefend"
        /// </summary>
        /// <param name="layerName">Layer name</param>
        public ISoundsPlayer GetLayer(string layerName = null)
        {
            if (layerName == null)
            {
                layerName = Layer;
            }

            // Keys are lowercased so layer lookup ignores case, but the first name seen is kept as
            // the layer's name.
            var id = layerName.ToLower();
            if (!soundLayers.ContainsKey(id))
            {
                return soundLayers[id] = new SoundEffectsLayer(this, layerName);
            }

            return soundLayers[id];
        }

        /// <summary>
        /// Set a main layer that will using by default
        /// </summary>
        /// <param name="layerName">Layer name</param>
        public SoundEffectsPlayer SetupLayer(string layerName)
        {
            // Stops current sounds and drops all layers before switching the main layer, so no
            // layer of the old name stays reachable.
            StopAll();
            soundLayers.Clear();
            this.Layer = layerName;
            return this;
        }
        
        /// <summary>
        /// Stop all playing sound
        /// </summary>
        public void StopAll()
        {
            foreach (var player in soundLayers.Values)
            {
                player.Stop();
            }
            StopAllCoroutines();
        }

        /// <summary>
        /// Deactivating for the pool also kills pending end-check coroutines, so their callbacks
        /// never run.
        /// </summary>
        private void OnDisable()
        {
            StopAll();
        }
    }


}
