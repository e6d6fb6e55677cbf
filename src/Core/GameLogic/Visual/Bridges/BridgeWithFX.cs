/*
 * Plays particle and audio effects while a bridge's capture progress changes, and hides the bridge
 * object once it is captured. The Enabled property couples the component's enabled flag with
 * starting or stopping all particles and both audio sources. Percent changes set destinationValue
 * and turn effects on, and Update lerps currentValue toward it, switching everything off within
 * DestinationEpsilon. currentValue drives no transform; it only times how long the effects run.
 * Visibility and capture events resync the value or hide the bridge, with an explosion effect
 * shown only for a capture seen while visible.
 */
using System;
using Core.GameLogic.Visual.Bridges;
using JetBrains.Annotations;
using UnityEngine;
using Core.Shared.GameLogic.Aspects.CaptureAspects;
using Core.Shared.GameLogic.GameObjects;
using Core.Shared.GameLogic.Aspects;


namespace Core.GameLogic.Visual.Bridges
{
    public class BridgeWithFX : BridgeVisualBase
    {
        [SerializeField] private float speed;
        [SerializeField] private ParticleSystem[] particles;
        private float currentValue;
        private float destinationValue;
        [SerializeField] private GameObject bridgeObject;
        [SerializeField] private GameObject FxExplosion;

        /// <summary>
        /// At Start the bridge is hidden only when already captured and the current user's team
        /// holds more than this share.
        /// </summary>
        private const float NecessaryCapturePercent = 0.98f;
        private const float DestinationEpsilon = 0.001f;
        [SerializeField] private AudioSource pipesSource;
        [SerializeField] private AudioSource steamSource;
        
        /// <summary>
        /// Setting the same value does nothing, so effects are not restarted on repeated calls.
        /// </summary>
        private bool Enabled
        {
            get => enabled;
            set
            {
                if (enabled == value)
                    return;
                foreach (ParticleSystem particle in particles)
                {
                    if (value)
                    {
                        particle.Play();
                        pipesSource.Play();
                        steamSource.Play();
                    }
                    else
                    {
                        particle.Stop();
                        pipesSource.Stop();
                        steamSource.Stop();
                    }
                }
                enabled = value;
            }
        }

        [UsedImplicitly]
        private void Start()
        {
            // Forced off first so effects stay stopped if initialization fails and the early
            // return leaves the component disabled.
            Enabled = false;
            if (!TryInitialize())
                return;
            // Effects start only when the actor is visible at spawn.
            Enabled = fogOfWarActor.IsVisible;
            capturableAspect.OnCaptured += OnCaptured;
            capturableAspect.OnCapturablePercentChanged += OnCapturablePercentChanged;
            fogOfWarActor.OnVisibleChanged += OnVisibleChanged;
            if (capturableAspect.IsCaptured &&
                capturableAspect.GetCapturePercentForTeam(Client.Game.Data.Users.GetCurrent().InGameUserModel.Team) > NecessaryCapturePercent)
                bridgeObject.SetActive(false);
        }

        private void OnCapturablePercentChanged(float percent)
        {
            if (!fogOfWarActor.IsVisible)
            {
                Enabled = false;
                return;
            }

            // Uses the event's percent directly, unlike the team-based value in OnVisibleChanged's
            // snap.
            destinationValue = percent;
            Enabled = true;
        }

        private void OnCaptured(Team team, ICapturableAspect capturableAspect)
        {
            // The explosion is shown only when the capture is visible; a hidden capture just stops
            // effects.
            if (fogOfWarActor.IsVisible)
            {
                bridgeObject.SetActive(false);
                FxExplosion.SetActive(true);
            }

            Enabled = false;
        }

        private void OnVisibleChanged(bool state)
        {
            // A captured bridge only needs its object hidden when it becomes visible; no animation
            // state is touched.
            if (capturableAspect.IsCaptured)
            {
                if (state)
                    bridgeObject.SetActive(false);
                return;
            }

            // Snapping current and target together means progress made while hidden is not
            // animated on return.
            currentValue = capturableAspect.GetCapturePercent;
            destinationValue = currentValue;
            // Becoming visible does not turn effects back on; the next percent change does.
            if (!state)
                Enabled = false;
        }

        [UsedImplicitly]
        private void Update()
        {
            if (!fogOfWarActor.IsVisible)
            {
                return;
            }

            // Moves a fraction speed * deltaTime of the remaining gap; speed 2 and deltaTime 0.02
            // close 4% per frame.
            currentValue = Mathf.Lerp(currentValue, destinationValue, speed * Time.deltaTime);

            if (Math.Abs(currentValue - destinationValue) < DestinationEpsilon)
                Enabled = false;
        }
    }
}
