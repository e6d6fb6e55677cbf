/*
 * Creates, caches and reuses networked objects while handing callers only their proxies. The base
 * factory works on the real objects: creation and cache lookup produce a real object, which is
 * mapped to its proxy through IProxyTarget, and each call that receives an object from outside
 * unwraps the proxy to ReferenceObject first. SendToCache snapshots the proxy, caches the real
 * object and then detaches it from the proxy. Subclasses supply creation, initialization and reuse
 * for the real objects.
 */
using Core.Shared.GameLogic.Behaviours;
using System;
using UnityEngine;

namespace Core.Shared.Factories
{
    public abstract class ProxyNetworkObjectFactory<TObject, TPrototype, TCreateType, TProxy> : BaseNetworkObjectFactory<TObject, TPrototype, TCreateType>
        where TObject : class, IUseCache
        where TCreateType : struct
        where TProxy : class, IProxyObject<TObject>, TObject, new()
    {

        protected ProxyNetworkObjectFactory(GameObjectsCacheConfig settings) : base(settings)
        {
        }

        public sealed override void SendToCache(TObject cachedObject)
        {
            // Accepts either a proxy or a real object that knows its proxy; anything else is
            // logged and not cached.
            IProxyObject<TObject> proxy = cachedObject as IProxyObject<TObject> ?? (cachedObject as IProxyTarget<TObject>)?.ProxyObject as IProxyObject<TObject>;
            if (proxy == null)
            {
                Debug.LogError("SendToCache Object without proxy! " + cachedObject);
                return;
            }
            TObject reference = proxy.ReferenceObject;
            // Order matters: PreReleaseCache still needs the target, base.SendToCache gets the
            // real object saved in reference, and only then is the proxy detached so its fallbacks
            // take over.
            proxy.PreReleaseCache();
            base.SendToCache(reference);
            proxy.ReferenceObject = null;
        }

        protected sealed override TObject CreateNewObject(Vector3 position, Quaternion rotation, TCreateType creationType, TPrototype prototype, short userId, Action<TObject> rawObjectAction = null)
        {
            var obj = CreateNewNotProxyObject(position, rotation, creationType, prototype);
            // If the new object is not an IProxyTarget or its proxy is not a TProxy, null is
            // returned even though the object was created and initialized.
            TProxy proxyObject = (obj as IProxyTarget<TObject>)?.ProxyObject as TProxy;
            if (obj != null)
            {
                InitializeNewNotProxyObject(obj, creationType, prototype, userId, rawObjectAction);
            }
            return proxyObject;
        }



        protected abstract void InitializeNewNotProxyObject(TObject newObject, TCreateType creationType, TPrototype prototype, short userId, Action<TObject> rawObjectAction = null);

        protected abstract TObject CreateNewNotProxyObject(Vector3 position, Quaternion rotation, TCreateType creationType, TPrototype prototype);

        protected abstract void PrepareForReuseNotProxyObject(TObject cachedObject, Vector3 position, Quaternion rotation, TPrototype prototype, short userId, Action<TObject> rawObjectAction = null);
        protected sealed override void RegisterInCache(TObject cachedObject, TPrototype prototype)
        {
            IProxyObject<TObject> proxy = cachedObject as IProxyObject<TObject>;
            // A non-proxy argument reaches the base as null.
            base.RegisterInCache(proxy?.ReferenceObject, prototype);
        }



        protected sealed override TObject GetFromCache(TPrototype prototype, Vector3 position, Quaternion rotation)
        {
            var res = base.GetFromCache(prototype, position, rotation);
            TProxy proxyObject =(res as IProxyTarget<TObject>)?.ProxyObject as TProxy;
            return proxyObject;
        }

        protected sealed override void PrepareForReuse(TObject cachedObject, Vector3 position, Quaternion rotation, TPrototype prototype, short userId, Action<TObject> rawObjectAction = null)
        {
            IProxyObject<TObject> proxy = cachedObject as IProxyObject<TObject>;
            // As with RegisterInCache, the subclass only ever sees the unwrapped target.
            PrepareForReuseNotProxyObject(proxy?.ReferenceObject, position, rotation, prototype, userId, rawObjectAction);
        }

        
    }
}
