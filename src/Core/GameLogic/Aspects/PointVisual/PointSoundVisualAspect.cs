/*
 * Declares an aspect that resolves a PointSoundVisualConfig through GetConfig and holds a
 * capturable aspect, a last power value, a last clip and an audio source; its Release,
 * AllAspectsStarted and Update bodies are empty.
 */
using Core.Shared.GameLogic;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.CaptureAspects;
using Core.Shared.GameLogic.Aspects.PointVisual;
using Core.Visual;
using UnityEngine;

namespace Core.GameLogic.Aspects.PointVisual {
    public class PointSoundVisualAspect : BaseAspect, IPointSoundVisualAspect {

        ICapturableAspect capturableAspect;
        
        /// <summary>
        /// The config is looked up through GetConfig on each read rather than cached.
        /// </summary>
        private PointSoundVisualConfig Config => GetConfig<PointSoundVisualConfig>();

        float lastPower = 0;
        AudioClip lastClip = null;

        AudioSource selfSource;

        public override void Release() {
            
        }

        public override void AllAspectsStarted() {
        }

        private void Update() {
        }
    }
}
