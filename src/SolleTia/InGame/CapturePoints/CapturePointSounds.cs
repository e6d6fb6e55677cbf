/*
 * Holds the inspector-set audio clips and flags for a capture point's looping, ending, attack and
 * capture-warning sounds, along with timing settings. Awake records the start time so that CanCast
 * stays false for the first messagesLockTime seconds.
 */
using Core.Shared.GameLogic.Aspects.CaptureAspects;
using UnityEngine;

namespace SolleTia.InGame.CapturePoints
{
    public class CapturePointSounds : MonoBehaviour
    {
        [SerializeField] 
        private AudioClip capturingSoundLoop;
        [SerializeField] 
        private bool changeVolumeByPercent;
        [SerializeField]
        private bool playCapturingSoundAllways;

        [SerializeField] 
        private AudioClip capturingSoundEnging;

        [SerializeField]
        private AudioClip pointOnAttackSound;

        [Header("Warnings")]
        [SerializeField] 
        private bool showCaptureWarnings;
        [SerializeField] 
        private AudioClip youLosePointSound;
        [SerializeField] 
        private AudioClip enemyLosePointSound;
        [SerializeField]
        private AudioClip youCapturedSound;
        [SerializeField] 
        private AudioClip enemyCapturedSound;
        
        private float _startTime = 0;
        private bool fogOfWarInvisible;

        private AudioSource audioSource;
        private int capturedTeam = -1;
        private float lastAttackTime;

        [SerializeField] private float pointUnderAttackMessageTimeout = 10;
        [SerializeField] private float messagesLockTime = 3;

        private void Awake()
        {
            _startTime = Time.time;
        }

        /// <summary>
        /// True once more than messagesLockTime seconds have passed since Awake; with the default
        /// of 3, it is false until just after 3 seconds.
        /// </summary>
        private bool CanCast=> (Time.time - _startTime) > messagesLockTime;

        private void OnCaptured()
        {
        }
    }
}
