/*
 * Sound player on a named layer with a settable volume. PlayLoop and PlayOnce return an
 * IDisposable handle, PlayOneShot returns nothing, and Stop halts playback.
 */
using System;
using UnityEngine;

namespace Core.Sounds
{
    public interface ISoundsPlayer
    {
        string Layer  { get; }
        float  Volume { get; set; }
        IDisposable PlayLoop(AudioClip clip, float volume = 1f, float pitch = 1f);
        IDisposable PlayOnce(AudioClip clip, float volume = 1f, float pitch = 1f, Action callback = null);
        void PlayOneShot(AudioClip clip, float volume = 1f);
        void Stop();
    }
}
