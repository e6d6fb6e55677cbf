/*
 * An audio clip with its volume level and a flag for whether any clips exist.
 */
using UnityEngine;

namespace Core.Sounds
{
    public interface IClip
    {
        AudioClip Clip        { get; }
        float     VolumeLevel { get; }
        bool      HasClips    { get; }
    }
}
