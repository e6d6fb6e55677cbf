// Stand-in for the Unity engine (UnityEngine.AudioSource, AudioClip, AudioListener, UnityEngine.Audio.AudioMixer): keeps what is set, plays no sound.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    /// <summary>A sound asset; its length is kept.</summary>
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    /// <summary>Plays clips: playing state is kept, no sound is made. A clip stops when its length has passed.</summary>
    public class AudioSource : Behaviour
    {
        private bool playing;
        private float startTime;

        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        public float volume = 1f;
        public float pitch = 1f;
        public float spatialBlend;
        public AudioMixerGroup outputAudioMixerGroup;

        public bool isPlaying
        {
            get
            {
                if (playing && !loop && clip != null && clip.length > 0f && Time.time - startTime >= clip.length)
                {
                    playing = false;
                }
                return playing;
            }
        }

        public void Play()
        {
            playing = true;
            startTime = Time.time;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
        }

        public void Stop()
        {
            playing = false;
        }
    }

    /// <summary>The listener; its global volume is kept.</summary>
    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }
}

namespace UnityEngine.Audio
{
    /// <summary>A mixer; exposed parameters keep the values set.</summary>
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }
    }

    /// <summary>A group of a mixer that sources send to.</summary>
    public class AudioMixerGroup : Object
    {
    }
}
