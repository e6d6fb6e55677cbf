using System;
using System.Collections.Generic;
using UnityEngine;

namespace Core.Sounds
{
    /// <summary>
    /// Class for storage sound effects for unit/projectiles and some other common game objects
    /// </summary>
    [Serializable]
    public class AudioClipInfo : IClip
    {
        /// <summary>
        /// Not serialized, so the filtered array is rebuilt lazily once per loaded instance and
        /// then cached; later edits to RandomAudio are not seen.
        /// </summary>
        [NonSerialized]
        private AudioClip[] _actualClips;

        /// <summary>
        /// Collection of random np control sounds
        /// </summary>
        public AudioClip[] RandomAudio;

        [Range(0f, 1f)]
        public float Volume = 1f;

        /// <inheritdoc />
        public AudioClip Clip => HasClips ? ActualClips[UnityEngine.Random.Range(0, ActualClips.Length)] : null;

        /// <inheritdoc />
        public bool HasClips => ActualClips.Length > 0;

        /// <inheritdoc />
        public float VolumeLevel => Volume;
        
        /// <summary>
        /// Drops null slots from RandomAudio so Clip never picks an empty entry; with no usable
        /// clips the array is empty and HasClips is false.
        /// </summary>
        private AudioClip[] ActualClips
        {
            get
            {
                if (_actualClips != null) return _actualClips;
                
                var clips = new List<AudioClip>();
                if (RandomAudio != null)
                    foreach(var c in RandomAudio)
                        if(c != null)
                            clips.Add(c);
                    
                return _actualClips = clips.ToArray();
            }
        }

    }
}
