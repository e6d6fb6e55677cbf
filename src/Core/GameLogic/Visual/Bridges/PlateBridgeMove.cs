/*
 * Slides a plate from its spawn position by moveDistance scaled by the current user's team capture
 * percent, with a looping sound while it moves and a finish clip on capture. Awake caches the
 * AudioSource that Start's failure path already needs. Start records startPosition, subscribes,
 * computes a first target and snaps to it. Percent changes set destinationPosition, with the full
 * distance once captured, and enable Update, which lerps toward it until the position matches.
 * Visibility changes snap to the target instead of sliding.
 */
using Core.GameLogic.Visual.Bridges;
using JetBrains.Annotations;
using UnityEngine;
using Core.Shared.GameLogic.Aspects.CaptureAspects;
using Core.Shared.GameLogic.GameObjects;
using Core.Shared.GameLogic.Aspects;

namespace Core.GameLogic.Visual.Bridges
{
    public partial class PlateBridgeMove : BridgeVisualBase
    {
        private Vector3 destinationPosition;
        private Vector3 startPosition;
        [SerializeField]
        private Vector3 moveDistance;

        [SerializeField] private float speed = 2f;
        /// <summary>
        /// Set once the finish clip has played; afterwards percent changes no longer start the loop
        /// sound.
        /// </summary>
        private bool isEnded;

        [SerializeField] private AudioClip rotateLoop;
        [SerializeField] private AudioClip finishClip;
        private AudioSource selfSource;

        [UsedImplicitly]
        private void Awake()
        {
            // An AudioSource on the same GameObject is needed; every sound path uses selfSource
            // without a null check.
            selfSource = gameObject.GetComponent<AudioSource>();
        }

        [UsedImplicitly]
        private void Start()
        {
            if (!TryInitialize())
            {
                enabled = false;
                selfSource.Stop();
                return;
            }

            // World position before any offset; every target is computed relative to it.
            startPosition = transform.position;
            
            capturableAspect.OnCapturablePercentChanged += OnCapturablePercentChanged;
            capturableAspect.OnCaptured += OnCaptured;
            
            // Runs before the visibility subscription; if the actor is hidden it disables the
            // component and stops sound instead of setting a target.
            OnCapturablePercentChanged(capturableAspect.GetCapturePercent);
            fogOfWarActor.OnVisibleChanged += OnVisibleChanged;
            // Snaps straight to the team-based position so a plate already partly captured does
            // not slide in from its start at spawn.
            transform.position = startPosition + moveDistance * capturableAspect.GetCapturePercentForTeam(Client.Game.Data.Users.GetCurrent().InGameUserModel.Team);
        }

        private void OnCaptured(Team team, ICapturableAspect capturableAspect)
        {
            FinishPlaySound();
        }

        private void OnCapturablePercentChanged(float percent)
        {
            if (!fogOfWarActor.IsVisible)
            {
                enabled = false;
                selfSource.Stop();
                return;
            }
            
            // Loop sound starts only above 1% progress and before the finish clip; 0.005 leaves it
            // silent but still updates the target.
            if (!isEnded && percent > 0.01f)
            {
                selfSource.loop = true;
                selfSource.clip = rotateLoop;
                if (!selfSource.isPlaying)
                    selfSource.Play();
            }
            
            // Captured uses factor 1, the full moveDistance; otherwise, for example, a team
            // percent of 0.25 gives startPosition + moveDistance * 0.25.
            destinationPosition = startPosition + moveDistance * (capturableAspect.IsCaptured ? 1f : capturableAspect.GetCapturePercentForTeam(Client.Game.Data.Users.GetCurrent().InGameUserModel.Team));
            enabled = true;

            // Near-zero progress stops sound even though the component stays enabled to move back.
            if (percent < 0.01f)
            {
                selfSource.Stop();
            }
        }
        
        private void OnVisibleChanged(bool state)
        {
            if (state)
            {
                OnCapturablePercentChanged(capturableAspect.GetCapturePercent);
                // OnCapturablePercentChanged has just set destinationPosition, so this snap skips
                // hidden motion.
                transform.position = destinationPosition;
            }

            enabled = state;
        }
        
        [UsedImplicitly]
        private void Update()
        {
            if (!fogOfWarActor.IsVisible)
                return;

            transform.position = Vector3.Lerp(transform.position, destinationPosition, Time.deltaTime * speed);

            // Vector3.Equals compares components exactly, with no tolerance.
            if (transform.position.Equals(destinationPosition))
                enabled = false;
        }

        private void FinishPlaySound()
        {
            // Guards the finish clip so it plays once and replaces the loop clip.
            if(!isEnded)
            {
                isEnded = true;
                selfSource.loop = false;
                selfSource.clip = finishClip;
                selfSource.Play();
            }
        }
    }
}
