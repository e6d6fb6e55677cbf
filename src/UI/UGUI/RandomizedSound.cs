using UnityEngine;

namespace UI.UGUI
{
    /// <summary>
    /// Plays one of its clips, picked at random, with a pitch picked in a range, on its audio
    /// source.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class RandomizedSound : MonoBehaviour
    {
        [SerializeField]
        private AudioClip[] clips;

        [SerializeField]
        private float minPitch = 1f;

        [SerializeField]
        private float maxPitch = 1f;

        public void PlayRandomizedSound()
        {
            if (clips == null || clips.Length == 0)
            {
                return;
            }

            var source = GetComponent<AudioSource>();
            source.pitch = Random.Range(minPitch, maxPitch);
            source.PlayOneShot(clips[Random.Range(0, clips.Length)]);
        }
    }
}
