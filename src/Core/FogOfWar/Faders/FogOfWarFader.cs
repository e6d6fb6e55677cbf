/*
 * Fades a unit's renderers under fog of war: each Update eases a cached alpha toward a target
 * picked from the Hide, Fade, SemiTransparent and IsFriendlyUnit flags, and eases an effect alpha
 * toward the fade of the latest effect option. Renderers are gathered into the FaderCache on
 * Initialize and SetAdditionalRenderers.
 */
using System;
using System.Collections.Generic;
using Core.Shared.Visual.Particles;
using UnityEngine;

namespace Core.FogOfWar.Faders
{
	public class FogOfWarFader : BaseFogOfWarFader
	{
		private const float EFFECT_STEP = 1f;
		private const float FADE_SPEED = 2f;
		private const float SEMI_TRANSPARENT_VALUE = 0.7f;
		private const float ALLY_TEAM_MIN_TRANSPARENT_VALUE = 0.4f;

		private readonly FaderCache Cache = new FaderCache();
		
		private float destinationEffectAlpha;

		public override Vector3 HueShift
		{
			get { return base.HueShift; }
			set
			{
				Cache.HueShift = value;
				base.HueShift = value;
			}
		}

		private float MaxAlpha
		{
			get { return SemiTransparent ? SEMI_TRANSPARENT_VALUE : 1f; }
		}

		private float MinAlpha
		{
			get { return IsFriendlyUnit ? ALLY_TEAM_MIN_TRANSPARENT_VALUE : 0f; }
		}

		/// <summary>
		/// Hide beats Fade: hidden targets 0, faded targets 0.4 if friendly or else 0, and
		/// otherwise the target is 0.7 if semi-transparent or else 1.
		/// </summary>
		private float TargetAlpha
		{
			get { return Hide ? 0f : (Fade ? MinAlpha : MaxAlpha); }
		}

		private bool NeedUpdateAlpha
		{
			get { return Math.Abs(Cache.CurrentAlpha - TargetAlpha) > 0.01f; }
		}

		public override void Initialize(Transform transform, IEnumerable<Renderer> renderers = null)
		{
			UpdateCache(transform, renderers);
			base.Initialize(transform, renderers);
		}

		public override void Update(bool instant = false)
		{
			UpdateEffects();
			// Hide forces an instant jump, so hiding never fades out gradually.
			UpdateAlpha(instant || Hide);
			base.Update(instant || Hide);
		}

		public override void SetAdditionalRenderers(IEnumerable<Renderer> renderers)
		{
			if (renderers != null)
			{
				UpdateCache(null, renderers);
			}

			base.SetAdditionalRenderers(renderers);
		}

		public override void Release()
		{
			Cache.CurrentAlpha = 1f;
			Cache.ClearCache();
			base.Release();
		}

		protected override void OnChangeEffects()
		{
			if (effectOptions.Count == 0)
			{
				destinationEffectAlpha = 0f;
				Cache.SetActiveEffect(null);
				return;
			}

			// Only the last option counts; an empty list eases the effect alpha back to 0 with no
			// active effect.
			EffectOptionConfig effect = effectOptions[effectOptions.Count - 1];
			destinationEffectAlpha = effect.EffectFade;
			Cache.SetActiveEffect(effect);
		}

		private void UpdateAlpha(bool instant = false)
		{
			if (!NeedUpdateAlpha) return;

			// At 2 per second, going from 1 to 0 takes 0.5 s; with deltaTime 0.1, an alpha of 1
			// becomes 0.8.
			var newAlpha = instant ? TargetAlpha : Mathf.MoveTowards(Cache.CurrentAlpha, TargetAlpha, Time.deltaTime * FADE_SPEED);

			// Snap to the target within 0.01 so NeedUpdateAlpha turns false and updates stop.
			if (Math.Abs(newAlpha - TargetAlpha) <= 0.01f)
			{
				newAlpha = TargetAlpha;
			}

			Cache.CurrentAlpha = newAlpha;
		}

		private void UpdateCache(Transform transform, IEnumerable<Renderer> renderers)
		{
			Cache.ValidateCache();
			if (renderers != null)
			{
				IterateRenderers(renderers);
			}
			else if (transform != null)
			{
				// Inactive children are included; an explicit renderer list takes priority over
				// the transform.
				IterateRenderers(transform.GetComponentsInChildren<Renderer>(true));
			}
		}

		private void IterateRenderers(IEnumerable<Renderer> renderers)
		{
			foreach (var ren in renderers)
			{
				Cache.AddRenToCash(ren);
			}
		}

		private void UpdateEffects()
		{
			if (Math.Abs(Cache.CurrentEffectAlpha - destinationEffectAlpha) > 0.01f)
			{
				// Moves at 1 per second with no final snap, stopping once within 0.01 of the
				// target.
				var effect = Mathf.MoveTowards(Cache.CurrentEffectAlpha, destinationEffectAlpha, Time.deltaTime * EFFECT_STEP);
				Cache.CurrentEffectAlpha = effect;
			}
		}
	}
}
