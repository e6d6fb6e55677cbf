/*
 * Fades particle effects by switching their renderers on or off rather than changing alpha. They
 * are visible only when not hidden, either friendly or not faded, and seen by the camera aspect.
 * Each renderer's enabled state at Initialize is remembered so that showing it again restores that
 * state.
 */
using System;
using System.Collections.Generic;
using Core.Shared.GameLogic.Aspects.Visual;
using Core.Visual.Particles;
using UnityEngine;

namespace Core.FogOfWar.Faders
{
	public class ParticleFogOfWarFader : BaseFogOfWarFader
	{
		public Action OnChangeVisible { get; set; }

		private bool isVisibleByCamera;
		private CameraVisualAspect cameraAspect;		
		private ParticleObject particleObject;

		private readonly Dictionary<Renderer, bool> renderersStates = new Dictionary<Renderer, bool>();
		private bool isVisible = true;

		/// <summary>
		/// Initialize(ParticleObject) must be called first, since the camera subscription reads
		/// particleObject; a duplicate renderer makes Dictionary.Add throw.
		/// </summary>
		public override void Initialize(Transform transform, IEnumerable<Renderer> renderers)
		{
			foreach (Renderer renderer in renderers)
			{
				renderersStates.Add(renderer, renderer.enabled);
			}
			SubscribeCameraVisiblity();
			base.Initialize(transform, renderers);
		}

		public void Initialize(ParticleObject particle)
		{
			particleObject = particle;
		}

		public override void Release()
		{
			base.Release();
			UnsubscribeCameraVisiblity();
		}
		
		public virtual bool IsVisible
		{
			get => isVisible;
			set
			{
				if(isVisible == value) return;
				isVisible = value;
				foreach (var renderersState in renderersStates)
				{
					// A renderer that started disabled stays disabled even when the effect is
					// visible.
					renderersState.Key.enabled = value && renderersState.Value;
				}
				OnChangeVisible?.Invoke();
			}
		}

		protected void SubscribeCameraVisiblity()
		{
			// Drops any earlier subscription so the handler is never registered twice.
			UnsubscribeCameraVisiblity();

			cameraAspect = CameraVisualAspect.Instance;
			if (cameraAspect != null)
			{
				isVisibleByCamera = cameraAspect.IsSeeable(particleObject);
				cameraAspect.SubscribeOnSeeableStatus(particleObject, OnVisibilitySeeableChange);
			}
			else
			{
				// Without a camera aspect, the effect counts as seen by the camera.
				isVisibleByCamera = true;
			}
			OnInerChange();
		}

		protected void UnsubscribeCameraVisiblity()
		{
			if(cameraAspect != null)
			{
				cameraAspect.UnsubscribeFromSeeableStatus(particleObject, OnVisibilitySeeableChange);
				cameraAspect = null;
			}
		}

		protected void OnVisibilitySeeableChange(bool newSeeable)
		{
			isVisibleByCamera = newSeeable;
			OnInerChange();
		}

		protected override void OnInerChange()
		{
			base.OnInerChange ();
			IsVisible = !Hide && (IsFriendlyUnit || !Fade) && isVisibleByCamera;
		}

		protected override void OnChangeEffects()
		{
		}
	}
}
