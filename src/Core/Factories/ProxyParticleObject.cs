/*
 * Wraps a cached IParticleObject and forwards every particle and transform call to
 * ReferenceObject, which comes from the ProxyObject base. Most members check for a missing
 * reference and then do nothing or return null, false or -1. The reference's OnParticleDestroy is
 * re-raised as the proxy's own event, with the proxy as the argument. The Before/After change
 * overrides move that subscription from the old reference to the new one, so only the current
 * object can raise it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Core.Shared.Factories;
using Core.Visual;
using Core.Factories;
using Core.FogOfWar.Faders;
using Core.Shared.Visual.Particles;
using Core.Visual.Particles;


namespace Core.Factories
{
	/// <summary>
	/// Обертка над IParticleObject для объектов, пришедших из кеша. 
	/// Нужна для того, чтобы не забывать обнулять ссылки на объекты, которые могут удалиться из кеша. Но сами обнуляться.
	/// </summary>
	public class ProxyParticleObject : ProxyObject<IParticleObject>, IParticleObject
	{
		/// <summary>
		/// Raised with the proxy itself as the argument, not the wrapped particle, so listeners
		/// that hold the proxy can compare against it.
		/// </summary>
		public event Action<IParticleObject> OnParticleDestroy;
		public GameObject gameObject { get { return ReferenceObject != null ? ReferenceObject.gameObject : null; } }
		public Transform transform { get { return ReferenceObject != null ? ReferenceObject.transform : null; } }


		public bool IsPlaying { get { return ReferenceObject != null ? ReferenceObject.IsPlaying : false; } }
		/// <summary>
		/// Unlike the members above, these four read ReferenceObject without a null check, so they
		/// need a live reference.
		/// </summary>
		public CacheObjectReceiveType CacheObjectReceiveType { get { return ReferenceObject.CacheObjectReceiveType; } }
		public IFaderElement Fader { get { return ReferenceObject.Fader; } }
		public IVisualTransform Parent { get { return ReferenceObject.Parent; } set { ReferenceObject.Parent = value; } }
		public HashSet<IVisualTransform> CildTransforms { get { return ReferenceObject.CildTransforms; } }

		/// <summary>
		/// Returns -1 and logs an error when there is no reference, so callers cannot confuse it
		/// with a real instance ID.
		/// </summary>
		public int GetInstanceID()
		{
			if (ReferenceObject != null)
				return ReferenceObject.GetInstanceID();
			else
				Debug.LogError("Geting InstanceID for missed Proxy IParticleObject");
			return -1;
		}

		//<summary>Прогрев пула для кешируемых частиц. Активируются все частицы</summary>
		public void InitializeCache()
		{
			if (ReferenceObject != null)
				ReferenceObject.InitializeCache();
		}

		//<summary>Прогрев пула для кешируемых частиц. Деактивируются все частицы</summary>
		public void ReleaseCache()
		{
			if (ReferenceObject != null)
				ReferenceObject.ReleaseCache();
		}

		public void Initialize(ParticleConfig config)
		{
			if (ReferenceObject != null)
				ReferenceObject.Initialize(config);
		}

		public void Play()
		{
			if (ReferenceObject != null)
				ReferenceObject.Play();
		}

		public ParticleConfig GetConfig()
		{
			return ReferenceObject != null ? ReferenceObject.GetConfig() : null;
		}

		public void Stop()
		{
			if (ReferenceObject != null)
				ReferenceObject.Stop();
		}

		public void Clear()
		{
			if (ReferenceObject != null)
				ReferenceObject.Clear();
		}

		public void Destroy()
		{
			if (ReferenceObject != null)
				ReferenceObject.Destroy();
		}


		/// <summary>
		/// Empty override: the proxy has nothing of its own to prepare before a cache release.
		/// </summary>
		public override void PreReleaseCache()
		{
		}

		/// <summary>
		/// Ignores the particle argument and always passes the proxy on to listeners.
		/// </summary>
		protected void OnReferenceParticleDestroy(IParticleObject particle)
		{
			if (OnParticleDestroy != null)
				OnParticleDestroy(this);
		}

		/// <summary>
		/// Unsubscribing from the outgoing reference keeps a replaced object from still raising
		/// this proxy's event.
		/// </summary>
		protected override void BeforeChangeReferenceObject()
		{
			if (ReferenceObject != null)
				ReferenceObject.OnParticleDestroy -= OnReferenceParticleDestroy;
		}

		/// <summary>
		/// Subscribes to the incoming reference; with the step above, the handler is attached to at
		/// most the current object.
		/// </summary>
		protected override void AfterChangeReferenceObject()
		{
			if (ReferenceObject != null)
				ReferenceObject.OnParticleDestroy += OnReferenceParticleDestroy;
		}

		/// <summary>
		/// Hands the base class the proxy itself rather than the wrapped object.
		/// </summary>
		protected override IParticleObject GetSelfInterface()
		{
			return this;
		}

		/// <summary>
		/// Both AddChild overloads return false when there is no reference.
		/// </summary>
		public bool AddChild(IVisualTransform child, string nodeName = null, bool canAddTooRoot = true)
		{
			return ReferenceObject != null ? ReferenceObject.AddChild(child, nodeName, canAddTooRoot) : false;
		}

		public bool AddChild(IVisualTransform child, UnityEngine.Transform targetTransform)
		{
			return ReferenceObject != null ? ReferenceObject.AddChild(child, targetTransform) : false;
		}
	}
}
