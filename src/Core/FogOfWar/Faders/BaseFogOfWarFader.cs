/*
 * Holds a node's fog-of-war display state (fade, hide, semi-transparency, friendly flag, hue shift
 * and a list of colour-shift effects) and pushes every change down to its dependent IFaderElement
 * children, forming a tree. Fade, Hide, SemiTransparent and effect changes call OnInerChange,
 * which by default runs a non-instant Update; the base Update only recurses into children, and
 * subclasses supply the rendering through Update and OnChangeEffects. AddFaderElement copies the
 * current state into a new child and updates it at once. Release resets this node and its children
 * but keeps them attached.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Core.GameLogic;
using Core.Shared.Visual.Particles;
using UnityEngine;


namespace Core.FogOfWar.Faders
{
	/// <summary>
	/// Базовый элемент фейдера тумана войны.
	/// Хранит состояние затенения, скрытия, полупрозрачности, смещения цвета и эффектов цветности
	/// и передает его зависимым элементам.
	/// </summary>
	public abstract partial class BaseFogOfWarFader : IFaderElement, IReleasable
	{
		private Vector3 hueShift;

		private bool isFade;
		private bool isHide;
		private bool isFriendlyUnit;
		private bool semiTransparent;

		/// <summary>
		/// Holds each option at most once, because SetColorShiftedEffect checks Contains; the whole
		/// list is replayed onto every newly added child.
		/// </summary>
		protected readonly List<EffectOptionConfig> effectOptions = new List<EffectOptionConfig>();

		protected readonly List<IFaderElement> dependentFaderElements = new List<IFaderElement>();


		public bool Fade
		{
			get { return isFade; }
			set
			{
				isFade = value;

				// This node's update pass runs before the children receive the new value; each
				// child's own setter then starts its own update.
				OnInerChange();

				if (dependentFaderElements.Count > 0)
				{
					foreach (var dependentFaderElement in dependentFaderElements)
					{
						dependentFaderElement.Fade = value;
					}
				}
			}
		}

		public bool Hide
		{
			get { return isHide; }
			set
			{
				isHide = value;

				OnInerChange();

				if (dependentFaderElements.Count > 0)
				{
					foreach (var dependentFaderElement in dependentFaderElements)
					{
						dependentFaderElement.Hide = value;
					}
				}
			}
		}

		public bool SemiTransparent
		{
			get { return semiTransparent; }
			set
			{
				// Only SemiTransparent ignores an unchanged value; Fade and Hide rerun the update
				// even when assigned the same value.
				if (semiTransparent == value) return;

				semiTransparent = value;

				OnInerChange();

				if (dependentFaderElements.Count > 0)
				{
					foreach (var dependentFaderElement in dependentFaderElements)
					{
						dependentFaderElement.SemiTransparent = value;
					}
				}
			}
		}

		public bool IsFriendlyUnit
		{
			get { return isFriendlyUnit; }
			set
			{
				// IsFriendlyUnit and HueShift only store and propagate; they do not call
				// OnInerChange, so nothing is redrawn until another change or an explicit Update.
				isFriendlyUnit = value;

				if (dependentFaderElements.Count > 0)
				{
					foreach (var dependentFaderElement in dependentFaderElements)
					{
						dependentFaderElement.IsFriendlyUnit = value;
					}
				}
			}
		}


		public virtual Vector3 HueShift
		{
			get
			{
				return hueShift;
			}
			set
			{
				hueShift = value;

				if (dependentFaderElements.Count > 0)
				{
					foreach (var dependentFaderElement in dependentFaderElements)
					{
						dependentFaderElement.HueShift = value;
					}
				}
			}
		}


		/// <summary>
		/// The friendly flag is set first, so it is already in place when the Fade setter triggers
		/// the update.
		/// </summary>
		public void UpdateFadeState(bool isFriendly, bool isFade)
		{
			IsFriendlyUnit = isFriendly;
			Fade = isFade;

			if (dependentFaderElements.Count > 0)
			{
				foreach (var dependentFaderElement in dependentFaderElements)
				{
					dependentFaderElement.IsFriendlyUnit = isFriendly;
					dependentFaderElement.Fade = isFade;
				}
			}
		}

		/// <summary>
		/// The base version ignores both arguments and just runs an update.
		/// </summary>
		public virtual void Initialize(Transform transform, IEnumerable<Renderer> renderers)
		{
			OnInerChange();
		}


		/// <summary>
		/// Order matters: flags and hue are copied, then the child's effects are cleared before
		/// this node's list is replayed, so the child ends with exactly these effects; Update(true)
		/// then applies them instantly.
		/// </summary>
		public void AddFaderElement(IFaderElement element)
		{
			dependentFaderElements.Add(element);

			element.Fade = Fade;
			element.Hide = Hide;
			element.IsFriendlyUnit = IsFriendlyUnit;
			element.SemiTransparent = SemiTransparent;
			element.IsFriendlyUnit = IsFriendlyUnit;
			element.HueShift = HueShift;
			element.StopAllShiftedEffects();

			foreach (var effectOption in effectOptions)
			{
				element.SetColorShiftedEffect(effectOption);
			}

			element.Update(true);
		}

		/// <summary>
		/// Detaching does not reset the child's state.
		/// </summary>
		public void RemoveFaderElement(IFaderElement element)
		{
			dependentFaderElements.Remove(element);
		}

		public virtual void Update(bool instant = false)
		{
			if (dependentFaderElements.Count > 0)
			{
				foreach (var dependentFaderElement in dependentFaderElements)
				{
					dependentFaderElement.Update(instant);
				}
			}
		}

		/// <summary>
		/// Each setter below already propagates to the children before they are released; the
		/// children stay in the list afterwards.
		/// </summary>
		public virtual void Release()
		{
			SemiTransparent = false;
			IsFriendlyUnit = false;
			Fade = false;
			Hide = false;
			StopAllShiftedEffects();

			if (dependentFaderElements.Count > 0)
			{
				foreach (var dependentFaderElement in dependentFaderElements)
				{
					dependentFaderElement.Release();
				}
			}
		}


		public virtual void SetAdditionalRenderers(IEnumerable<Renderer> renderers)
		{
		}


		/// <summary>
		/// Re-adding an option already present adds no duplicate, but it still reruns
		/// OnChangeEffects and forwards the option to the children.
		/// </summary>
		public void SetColorShiftedEffect(EffectOptionConfig effectOption)
		{
			if (!effectOptions.Contains(effectOption))
				effectOptions.Add(effectOption);

			OnChangeEffects();
			OnInerChange();

			if (dependentFaderElements.Count > 0)
			{
				foreach (var dependentFaderElement in dependentFaderElements)
				{
					dependentFaderElement.SetColorShiftedEffect(effectOption);
				}
			}
		}


		/// <summary>
		/// Removing an option that is not present is harmless, but it still notifies and forwards.
		/// </summary>
		public void StopColorShiftedEffect(EffectOptionConfig effectOption)
		{
			if (effectOptions.Contains(effectOption))
				effectOptions.Remove(effectOption);

			OnChangeEffects();
			OnInerChange();

			if (dependentFaderElements.Count > 0)
			{
				foreach (var dependentFaderElement in dependentFaderElements)
				{
					dependentFaderElement.StopColorShiftedEffect(effectOption);
				}
			}
		}

		public void StopAllShiftedEffects()
		{
			effectOptions.Clear();

			OnChangeEffects();
			OnInerChange();

			if (dependentFaderElements.Count > 0)
			{
				foreach (var dependentFaderElement in dependentFaderElements)
				{
					dependentFaderElement.StopAllShiftedEffects();
				}
			}
		}

		protected virtual void OnInerChange()
		{
			Update(instant: false);
		}

		/// <summary>
		/// Subclass hook run after effectOptions changes and before OnInerChange.
		/// </summary>
		protected abstract void OnChangeEffects();
	}
}
