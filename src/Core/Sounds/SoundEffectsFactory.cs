using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Core.Sounds
{
    /// <summary>
    /// This is a sound effects factory. Use it for play different sounds.
    /// Also you can use SoundEffectsPlayer for a gameobject.
    /// </summary>
    public class SoundEffectsFactory
    {
        /// <summary>
        /// A name of a default layer 
        /// </summary>
        public const string LAYER_DEFAULT = "_default";

        /// <summary>
        /// Fields from audio source that will not be copied to another AudioSource object
        /// </summary>
        private static readonly string[] unusedAudioFields = new[] {"name", "tag", "enabled", "minVolume", "maxVolume", "rolloffFactor"};

        /// <summary>
        /// Parent for pooled position players, created lazily and recreated if the object was
        /// destroyed.
        /// </summary>
        private Transform cacheSoundGroup;

        /// <summary>
        /// Free pooled players per layer; a player is in this list only while idle and inactive.
        /// </summary>
        private readonly Dictionary<string, List<SoundEffectsPlayer>> cachedLayersPlayers = new Dictionary<string, List<SoundEffectsPlayer>>();

        /// <summary>
        /// Sound configuration
        /// </summary>
        public SoundEffectsFactoryConfig Config { get; }
        
        public SoundEffectsFactory(SoundEffectsFactoryConfig config)
        {
            Config = config;
            Initialisation();
        }

        public void Initialisation()
        {
            Config?.CommentatorConfigure?.Initialisation();
        }

        public CommentatorConfig GetCommentator()
        {
            return Config.CommentatorConfigure;
        }

        /// <summary>
        /// Play an audio source at a position.
        /// </summary>
        /// <param name="audio">Audio to play</param>
        /// <param name="position">Position in the world</param>
        /// <param name="volume">Volume of the audio</param>
        /// <param name="layer">Layer where sound will be played</param>
        public IDisposable PlayOnce(AudioClip audio, Vector3 position, float volume = 1f, string layer = LAYER_DEFAULT)
        {
            // Pooled player returns to its layer cache via the callback once the clip stops.
            var player = GetCachedPlayer(position, layer);
            return player.PlayOnce(audio, volume, callback: () => BackToCache(player));
        }
        
        /// <summary>
        /// Play an audio source at a gameobject.
        /// </summary>
        /// <param name="audio">Audio to play</param>
        /// <param name="obj">An object where sound will be played</param>
        /// <param name="volume">Volume of the audio</param>
        /// <param name="layer">Layer where sound will be played</param>
        public IDisposable PlayOnce(AudioClip audio, GameObject obj, float volume = 1f, string layer = LAYER_DEFAULT)
        {
            // Plays on a player attached to obj itself; not pooled, and obj is not null-checked
            // here.
            var player = GetPlayerAtObject(obj, layer).PlayOnce(audio, volume);
            
            return player;
        }

        /// <summary>
        /// Play an audio source at a gameobject
        /// </summary>
        /// <param name="audio">Audio to play</param>
        /// <param name="obj">An object where sound will be played</param>
        /// <param name="volume">Volume of the audio</param>
        /// <param name="layer">Layer where sound will be played</param>
        public void PlayOneShot(AudioClip audio, GameObject obj, float volume = 1f, string layer = LAYER_DEFAULT)
        {
            if (obj == null) return;
            
            GetPlayerAtObject(obj, layer).PlayOneShot(audio, volume);
        }

        /// <summary>
        /// Play an audio source at a position as a looped audio
        /// </summary>
        /// <param name="audio">Audio to play</param>
        /// <param name="obj">An object where sound will be played</param>
        /// <param name="volume">Volume of the audio</param>
        /// <param name="layer">Layer where sound will be played</param>
        public IDisposable PlayLoop(AudioClip audio, GameObject obj, float volume = 1f, string layer = LAYER_DEFAULT)
        {
            if (obj == null)
                return null;
            
            return GetPlayerAtObject(obj, layer).PlayLoop(audio, volume);
        }

        /// <summary>
        /// Play an audio source at a position
        /// </summary>
        /// <param name="audio">Audio to play</param>
        /// <param name="position">Position in the world</param>
        /// <param name="layer">Layer where sound will be played</param>
        public IDisposable PlayOnce(IClip audio, Vector3 position, string layer = LAYER_DEFAULT)
        {
            if (!audio.HasClips) return null;
            var player = GetCachedPlayer(position, layer);
            return player.PlayOnce(audio.Clip, audio.VolumeLevel, callback: () => BackToCache(player));
        }

        /// <summary>
        /// Play an audio source at a gameobject
        /// </summary>
        /// <param name="audio">Audio to play</param>
        /// <param name="obj">An object where sound will be played</param>
        /// <param name="layer">Layer where sound will be played</param>
        public IDisposable PlayOnce(IClip audio, GameObject obj, string layer = LAYER_DEFAULT)
        {
            if (!audio.HasClips || obj == null) return null;
            
            var player = GetPlayerAtObject(obj, layer).PlayOnce(audio.Clip, audio.VolumeLevel);
            
            return player;
        }
        
        /// <summary>
        /// Play an audio source at a gameobject
        /// </summary>
        /// <param name="audio">Audio to play</param>
        /// <param name="obj">An object where sound will be played</param>
        /// <param name="layer">Layer where sound will be played</param>
        public void PlayOneShot(IClip audio, GameObject obj, string layer = LAYER_DEFAULT)
        {
            if (!audio.HasClips || obj == null) return;
            
            GetPlayerAtObject(obj, layer)
                .PlayOneShot(audio.Clip, audio.VolumeLevel);
        }

        /// <summary>
        /// Play an audio source at a position as a looped audio
        /// </summary>
        /// <param name="audio">Audio to play</param>
        /// <param name="obj">An object where sound will be played</param>
        /// <param name="layer">Layer where sound will be played</param>
        public IDisposable PlayLoop(IProccessClip audio, GameObject obj, string layer = LAYER_DEFAULT)
        {
            if (!audio.HasClips || obj == null) return null;
            
            return GetPlayerAtObject(obj, layer)
                .PlayLoop(audio.Clip, audio.VolumeLevel);
        }

        /// <summary>
        /// Add AudioSource to GameObject.
        /// WARNING: YOU WILL NEED TO REMOVE THIS AUDIOSOURCE BY YOURSELF.
        /// </summary>
        /// <param name="go"></param>
        /// <param name="layer"></param>
        /// <returns></returns>
        public AudioSource AddAudioSource(GameObject go, string layer)
        {
            // The caller owns the returned component and must remove it.
            return CopyComponentTo(Config.GetSourceAtLayer(layer), go);
        }

        private List<SoundEffectsPlayer> GetCacheForLayer(string layer)
        {
            if (!cachedLayersPlayers.ContainsKey(layer))
            {
                cachedLayersPlayers[layer] = new List<SoundEffectsPlayer>();
            }

            return cachedLayersPlayers[layer];
        }

        private SoundEffectsPlayer GetCachedPlayer(Vector3 position, string layer = LAYER_DEFAULT)
        {
            var layerCache = GetCacheForLayer(layer);
            layerCache.RemoveAll(p => !p);

            SoundEffectsPlayer player;
            // Reuses the first idle player of this layer, otherwise creates a new one named after
            // the layer.
            if (layerCache.Count > 0)
            {
                player = layerCache[0];
                layerCache.Remove(player);
            }
            else
            {
                var name = $"[snd.{layer}]";
                player = new GameObject(name).AddComponent<SoundEffectsPlayer>().SetupLayer(layer);
                player.transform.SetParent(GetCacheSoundBuffer());
            }

            player.transform.position = position;
            player.gameObject.SetActive(true);
            return player;
        }

        private Transform GetCacheSoundBuffer()
        {
            if (!cacheSoundGroup)
            {
                cacheSoundGroup = new GameObject("[Cache Sounds Group]").transform;
                // Keeps idle pooled objects out of the playable area.
                cacheSoundGroup.position = Vector3.down * 99;
            }

            return cacheSoundGroup;
        }

        /// <summary>
        /// Stops, deactivates and returns the player to the cache of the layer it was set up with.
        /// </summary>
        private void BackToCache(SoundEffectsPlayer player)
        {
            player.Stop();
            player.gameObject.SetActive(false);
            GetCacheForLayer(player.Layer).Add(player);
        }

        private static ISoundsPlayer GetPlayerAtObject(GameObject obj, string layer)
        {
            // Reuses an existing player component on obj so repeated calls do not stack
            // components.
            var player = obj.GetComponent<SoundEffectsPlayer>();
            if (!player) player = obj.AddComponent<SoundEffectsPlayer>();
            return player.GetLayer(layer);
        }

        /// <summary>
        /// Copies every writable public property except those in unusedAudioFields; these are left
        /// at defaults on the copy.
        /// </summary>
        private static T CopyComponentTo<T>(T original, GameObject destination) where T : Component
        {
            var type = original.GetType();
            var dst = destination.AddComponent(type) as T;
            var fields = type.GetProperties();
            foreach (var field in fields)
            {
                if (!field.CanWrite) continue;
                if (unusedAudioFields.Contains(field.Name)) continue;
                field.SetValue(dst, field.GetValue(original));
            }
            return dst;
        }

        /// <summary>
        /// Получить имя основного фильтра
        /// </summary>
        /// <param name="layer">Полное имя фильтра</param>
        /// <returns></returns>
        public static string GetBasedLayer(string layer)
        {
            // Text before the first dot, e.g. "BaseFilter.Ally.AttackDefend" gives "BaseFilter".
            return layer.Split('.')[0];
        }

        public static bool IsDependedLayer(string layer)
        {
            return layer.Contains(".");
        }
    }
}
