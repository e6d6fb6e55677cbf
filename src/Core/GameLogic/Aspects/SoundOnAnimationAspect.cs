/*
 * Plays sounds in response to animation events raised by an AnimationEvents component found among
 * the object's children. Footsteps play with a minimum time gap, and named events are matched
 * against a lookup built from config at start. The subscription is rebuilt whenever the visual
 * aspect reports a changed visual, because the events component may be replaced along with it.
 */
namespace Core.GameLogic.Aspects
{
    using System.Collections.Generic;
    using static Core.Client;
    using Configs;
    using Shared.GameLogic.Aspects;
    using UnityEngine;
    using global::Core.Visual.Animations;

    public class SoundOnAnimationAspect : BaseAspect, ISoundOnAnimationAspect
    {
        public const string LAYER_EFFECTS_ANIM = "Effects.Anim";
        public string Layer { get; private set; } = LAYER_EFFECTS_ANIM;
        
        public SoundOnAnimationAspectConfig Config => GetConfig<SoundOnAnimationAspectConfig>();
        
        private Dictionary<string, SoundOnAnimationAspectConfig.EventAudioClipInfo> cachedEvents;
        private float lastFootstepTime;
        private AnimationEvents eventsHandler;
        
        public override void StartAspect()
        {
            // Built in StartAspect, so Release must not run before it; entries with an empty key
            // or no clips are skipped, and a later entry with the same key replaces an earlier
            // one.
            cachedEvents = new Dictionary<string, SoundOnAnimationAspectConfig.EventAudioClipInfo>();
            foreach (SoundOnAnimationAspectConfig.EventAudioClipInfo info in Config.OnOtherEvents)
            {
                if (!string.IsNullOrEmpty(info.EventKey) && info.OnEvent.HasClips)
                {
                    cachedEvents[info.EventKey] = info;
                }
            }
            // SubLayerName "Big" gives "Effects.Anim.Big", and an empty one gives "Effects.Anim".
            Layer = string.IsNullOrEmpty(Config.SubLayerName) ? LAYER_EFFECTS_ANIM : $"{LAYER_EFFECTS_ANIM}.{Config.SubLayerName}";
        }

        public override void AllAspectsStarted()
        {
            Subscribe();
            
            IVisualAspect visualAspect = Owner.GetActiveAspect<IVisualAspect>();
            if (visualAspect != null)
            {
                visualAspect.OnChangeVisual += Subscribe;
            }
        }

        public override void Release()
        {
            Unsubscribe();
            cachedEvents.Clear();
            
            IVisualAspect visualAspect = Owner.GetActiveAspect<IVisualAspect>();
            if (visualAspect != null)
            {
                visualAspect.OnChangeVisual -= Subscribe;
            }
        }

        private void Subscribe()
        {
            // Removes handlers from the previous events component first, so a visual change
            // neither leaves handlers on a stale component nor adds them twice.
            Unsubscribe();
            // Passing true also finds the component on inactive children.
            eventsHandler = GetComponentInChildren<AnimationEvents>(true);
            if (eventsHandler == null)
            {
                return;
            }

            eventsHandler.OnFootStep += ReceiveFootStep;
            eventsHandler.OnSoundEvent += ReceivePlaySoundEvent;
        }

        private void Unsubscribe()
        {
            if (eventsHandler == null)
            {
                return;
            }
            
            eventsHandler.OnFootStep -= ReceiveFootStep;
            eventsHandler.OnSoundEvent -= ReceivePlaySoundEvent;
            eventsHandler = null;
        }

        private void ReceiveFootStep()
        {
            // Plays only when more than MinFootstepTimeout seconds have passed since the last
            // played step; with 0.25, steps at 1.0, 1.2 and 1.3 play, skip and play, since 1.3 −
            // 1.0 = 0.3.
            if (Time.time - lastFootstepTime > Config.MinFootstepTimeout)
            {
                Game.SoundFactory.PlayOneShot(Config.OnFootsteps, gameObject, Layer);
                lastFootstepTime = Time.time;
            }
        }

        private void ReceivePlaySoundEvent(string eventName)
        {
            // Events missing from the lookup are only logged.
            if (cachedEvents.ContainsKey(eventName))
            {
                Game.SoundFactory.PlayOneShot(cachedEvents[eventName].OnEvent, gameObject, Layer);
            }
            else
            {
                Debug.Log($"Мы пропустили событие {eventName} у анимации {gameObject.name}, это ведь ничего... страшного?");
            }
        }
    }
}
