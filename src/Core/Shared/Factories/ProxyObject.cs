/*
 * Holds the object a proxy forwards to and runs before/after hooks only when that reference really
 * changes; the extension resolves a component to its proxy when it has one.
 */
using UnityEngine;

namespace Core.Shared.Factories
{
	public abstract class ProxyObject<TInterface> : IProxyObject<TInterface> where TInterface : class
	{
		private TInterface referenceObject;

		public TInterface ReferenceObject
		{
			get => referenceObject;
			set => SetReferenceObject(value);
		}

		protected void SetReferenceObject(TInterface value)
		{
			// Assigning the same reference again, null twice included, skips both hooks.
			if (referenceObject == value)
				return;
			BeforeChangeReferenceObject();
			referenceObject = value;
			AfterChangeReferenceObject();
		}

		public abstract void PreReleaseCache();

		protected virtual void BeforeChangeReferenceObject()
		{
		}

		protected virtual void AfterChangeReferenceObject()
		{
		}

		protected abstract TInterface GetSelfInterface();
	}

	public static class ProxyObjectExtension
	{
		public static TInterface GetProxyObject<TInterface>(this GameObject gameObject)
		{
			TInterface obj = gameObject.GetComponent<TInterface>();
			// A component without a proxy is returned itself, and a missing component stays null.
			if (obj is IProxyTarget<TInterface> proxyTarget)
				return proxyTarget.ProxyObject;
			return obj;
		}
	}
}
