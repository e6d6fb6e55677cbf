using System;
using UnityEngine;

namespace Core.Visual.Animations
{
    /// <summary>
    /// Receives the events that animation clips raise on the unit's visual and hands them on to
    /// the subscribers: footsteps, named sound events and other named events.
    /// </summary>
    public class AnimationEvents : MonoBehaviour
    {
        public event Action OnFootStep;

        public event Action<string> OnSoundEvent;

        public event Action<string> OnEvent;

        /// <summary>
        /// Called by a clip's footstep event.
        /// </summary>
        public void FootStep()
        {
            OnFootStep?.Invoke();
        }

        /// <summary>
        /// Called by a clip's sound event with the sound's name.
        /// </summary>
        public void PlaySound(string eventName)
        {
            OnSoundEvent?.Invoke(eventName);
        }

        /// <summary>
        /// Called by a clip's named event.
        /// </summary>
        public void AnimationEvent(string eventName)
        {
            OnEvent?.Invoke(eventName);
        }
    }
}
