/*
 * Contract for a releasable fade element that tracks semi-transparent, faded, hidden and friendly
 * flags and applies them in Update, instantly if asked. It also manages extra renderers,
 * colour-shift effects and child fader elements.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Core.FogOfWar.Faders
{
    public interface IFaderElement : Core.GameLogic.IReleasable
    {
        void UpdateFadeState(bool isFriendly, bool isFade);

        bool SemiTransparent { get; set; }

        bool Fade { get; set; }

        bool Hide { get; set; }

        bool IsFriendlyUnit { get; set; }

        void Update(bool instant = false);

        void Initialize(Transform transform, IEnumerable<Renderer> renderers = null);

        void SetColorShiftedEffect(Core.Shared.Visual.Particles.EffectOptionConfig effectOption);

        void StopColorShiftedEffect(Core.Shared.Visual.Particles.EffectOptionConfig effectOption);

        void StopAllShiftedEffects();

        void SetAdditionalRenderers(IEnumerable<Renderer> renderers);

        /// <summary>
        /// Because this takes an IFaderElement, elements can nest, with children added here and
        /// taken out by RemoveFaderElement.
        /// </summary>
        void AddFaderElement(IFaderElement element);

        void RemoveFaderElement(IFaderElement element);

        /// <summary>
        /// Hue, saturation and value shift applied to the element's materials.
        /// </summary>
        UnityEngine.Vector3 HueShift { get; set; }
    }
}
