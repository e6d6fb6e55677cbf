/*
 * Tracks a list of CachedRenderer entries together with the current hue shift, alpha, effect alpha
 * and effect option. Each setter stores the value and fans it out to every entry. AddRenToCash
 * applies the stored state to a new entry, ValidateCache drops entries that became invalid, and
 * ClearCache removes the effect, resets every entry and empties the list.
 */
using System.Collections.Generic;
using Core.Shared.Visual.Particles;
using UnityEngine;


namespace Core.FogOfWar.Faders
{
	/// <summary>
	/// Сущность, реализующая называемую функциональность коллецкий рендер-материалов
	/// </summary>
	public partial class FaderCache
	{
		private Vector3 currentHueShift;

		private EffectOptionConfig currentEffectOption = null;
		private float currentEffectAlpha = 0;

		private List<CachedRenderer> cache = new List<CachedRenderer>();

		private float currentAlpha = 1.0f;


		public Vector3 HueShift
		{
			get
			{
				return currentHueShift;
			}
			set
			{
				currentHueShift = value;

				foreach (var cachedRenderer in cache)
				{
					cachedRenderer.SetHueShift(value);
				}
			}
		}

		public float CurrentAlpha
		{
			get { return currentAlpha; }
			set
			{
				currentAlpha = value;

				foreach (var cachedRenderer in cache)
				{
					cachedRenderer.SetAlpha(value);
				}
			}
		}

		public float CurrentEffectAlpha
		{
			get { return currentEffectAlpha; }
			set
			{
				currentEffectAlpha = value;

				foreach (var cachedRenderer in cache)
				{
					cachedRenderer.SetEffectAlpha(value);
				}
			}
		}

		/// <summary>
		/// Returns null for a renderer already in the list or for an entry that is invalid (no
		/// renderer and not a particle); otherwise the new entry receives the current hue, alpha
		/// and effect alpha.
		/// </summary>
		public CachedRenderer AddRenToCash(Renderer ren)
		{
			if (CacheHasRenderer(ren))
				return null;

			var newRender = new CachedRenderer(ren, currentAlpha, currentEffectOption);

			if (!newRender.IsValid())
				return null;

			cache.Add(newRender);

			newRender.SetHueShift(currentHueShift);
			newRender.SetAlpha(currentAlpha);

			newRender.SetEffectAlpha(currentEffectAlpha);

			return newRender;
		}

		public void ValidateCache()
		{
			for (int i = 0; i < cache.Count; i++)
			{
				if (cache[i].IsValid())
					continue;

				cache.RemoveAt(i);
				// Step back after RemoveAt: removing index 2 moves the old index 3 into 2, so it
				// must be checked next.
				i--;
			}
		}

		public void ClearCache()
		{
			// Clears the effect on every entry before Reset, so each renderer drops its effect
			// before its materials are restored.
			SetActiveEffect(null);

			foreach (var cachedRenderer in cache)
			{
				cachedRenderer.Reset();
			}

			cache.Clear();
		}


		public void SetActiveEffect(EffectOptionConfig effectOption)
		{
			currentEffectOption = effectOption;

			foreach (var cachedRenderer in cache)
			{
				cachedRenderer.CurrentEffectOption = effectOption;
			}
		}


		/// <summary>
		/// Linear scan that compares each entry's renderer with IsMyRender.
		/// </summary>
		private bool CacheHasRenderer(Renderer r)
		{
			foreach (var cachedRenderer in cache)
			{
				if (cachedRenderer.IsMyRender(r))
					return true;
			}

			return false;
		}
	}
}
