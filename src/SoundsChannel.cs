using UnityEngine;

/// <summary>
/// One interface sound channel: an AudioSource on the same object that plays one clip at a time.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SoundsChannel : MonoBehaviour
{
    private AudioSource source;

    private AudioSource Source
    {
        get
        {
            if (source == null)
            {
                source = GetComponent<AudioSource>();
            }

            return source;
        }
    }

    public bool isPlaying => Source.isPlaying;

    /// <summary>
    /// Starts the clip from the beginning, cutting off whatever the channel was playing.
    /// </summary>
    public void Play(AudioClip clip, bool loop = false)
    {
        Source.Stop();
        Source.clip = clip;
        Source.loop = loop;
        Source.Play();
    }

    /// <summary>
    /// Leaves the clip running when it is already playing on this channel; starts it otherwise.
    /// </summary>
    public void EnsurePlaying(AudioClip clip, bool loop = false)
    {
        if (Source.isPlaying && Source.clip == clip)
        {
            return;
        }

        Play(clip, loop);
    }
}
