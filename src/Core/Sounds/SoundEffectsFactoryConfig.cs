using System;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Sounds
{
    /// <summary>
    /// The configuration a sound factory 
    /// </summary>
    [CreateAssetMenu(fileName = "SoundEffectsFactoryConfig",
        menuName = "Configs/SoundEffectsFactoryConfig")]
    [Serializable]
    public class SoundEffectsFactoryConfig : UnionConfig
    {
        /// <summary>
        /// Default source for any audio is playing through sound effect factory
        /// </summary>
        public AudioSource DefaultSource;

        /// <summary>
        /// Set an audio source at a layer
        /// </summary>
        public LayerAudioSource[] LayersSources;

        [Space]
        public CommentatorConfig CommentatorConfigure;

        /// <summary>
        /// Get audio source at layer or default layer if audio source for current layer is not set
        /// </summary>
        public AudioSource GetSourceAtLayer(string layer)
        {
            // Name match ignores case. The default layer skips the lookup and goes straight to
            // DefaultSource.
            if (layer != SoundEffectsFactory.LAYER_DEFAULT)
            {
                foreach (var item in LayersSources)
                {
                    if (string.Equals(item.Name, layer, StringComparison.CurrentCultureIgnoreCase))
                    {
                        return item.Source;
                    }
                }    
            }

            // An unmatched dotted layer retries with its base name, e.g. "A.B" falls back to "A",
            // then to DefaultSource.
            if (SoundEffectsFactory.IsDependedLayer(layer))
            {
                return GetSourceAtLayer(SoundEffectsFactory.GetBasedLayer(layer));
            }

            return DefaultSource;
        }

        [Serializable]
        public class LayerAudioSource
        {
            public string Name;
            public AudioSource Source;
        }
    }
}
