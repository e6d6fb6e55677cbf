/*
 * Stands in for a networked game object so callers can hold one stable handle while the real
 * object behind it is sent to the cache or replaced. Almost every member forwards to
 * ReferenceObject and, when it is null, returns a default or a value kept in objectStorage, or
 * does nothing. PreReleaseCache copies position, config and user id into that storage before the
 * factory clears the reference, so those three reads keep working on a cached proxy. A few members
 * (NetId, the BelongsToUser getter, IsMorphingStackNotEmpty, Initialize) read the target without a
 * null check and need it set.
 */
using System;
using System.Collections.Generic;
using Core.GameLogic.Morphing;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Behaviours;
using Core.Shared.GameLogic.GameObjects;
using Core.Visual;
using Scripts.Core.GameLogic.Aspects.Conditions;
using Shared.Core.Groups;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.Shared.Factories
{
    public class ProxyNetworkGameObject : ProxyObject<INetworkGameObject>, INetworkGameObject
    {
        /// <summary>
        /// Snapshot of the target's state, written only by PreReleaseCache and read as the fallback
        /// for GameObjectConfig, UserId and Position while ReferenceObject is null.
        /// </summary>
        private readonly ProxyNetworkGameObjectStorage objectStorage = new ProxyNetworkGameObjectStorage();

        #region IMonoBehaviour
        public GameObject gameObject => ReferenceObject?.gameObject;
        #endregion

        #region IHasTransform
        public Transform transform => ReferenceObject?.transform;
        #endregion

        #region IGameObject

        public GameObjectConfig GameObjectConfig => ReferenceObject?.GameObjectConfig ?? objectStorage.GameObjectConfig;
        public bool IsMorphingStackNotEmpty() { return ReferenceObject.IsMorphingStackNotEmpty(); }
        //Отдергивает событие в ReferenceObject!
        public event Action<IGameObject, bool> OnMorphedTo
        {
            // Handlers are attached to the current target itself, not kept on the proxy: while
            // ReferenceObject is null they are dropped, and once the target changes they stay on
            // the old object, so a later remove goes to the new target and does not reach them.
            add { if (ReferenceObject != null) ReferenceObject.OnMorphedTo += value; }
            remove { if (ReferenceObject != null) ReferenceObject.OnMorphedTo -= value; }
        }
        public event Action<bool> OnPreMorph
        {
            add { if (ReferenceObject != null) ReferenceObject.OnPreMorph += value; }
            remove { if (ReferenceObject != null) ReferenceObject.OnPreMorph -= value; }
        }
        public float MorphingTime
        {
            // Reads as 0 when there is no target, and writes are lost in that case.
            get { return ReferenceObject?.MorphingTime ?? 0.0f; }
            set { if (ReferenceObject != null) ReferenceObject.MorphingTime = value; }
        }
        public float StartMorphTime
        {
            get { return ReferenceObject?.StartMorphTime ?? 0.0f; }
            set { if (ReferenceObject != null) ReferenceObject.StartMorphTime = value; }
        }
        #endregion

        #region IUseCache
        /// <summary>
        /// With no target the proxy reports DisableInCache.
        /// </summary>
        public CacheObjectReceiveType CacheObjectReceiveType => ReferenceObject?.CacheObjectReceiveType ?? CacheObjectReceiveType.DisableInCache;
        #endregion
        #region INetworkGameObject

        public Action<bool> NetworkAuthorityChanged
        {
            get { return ReferenceObject?.NetworkAuthorityChanged; }
            set
            {
                if (ReferenceObject != null) ReferenceObject.NetworkAuthorityChanged = value;
            }
        }



        /// <summary>
        /// No null check here, so reading NetId on a proxy without a target throws
        /// NullReferenceException.
        /// </summary>
        public uint NetId => ReferenceObject.NetId;

        public short UserId
        {
            // Falls back to the id saved by PreReleaseCache, so a cached proxy still reports its
            // last user.
            get { return ReferenceObject?.UserId ?? objectStorage.UserId; }
            set
            {
                // A write without a target is logged as an error and discarded; objectStorage is
                // not updated.
                if (ReferenceObject != null) ReferenceObject.UserId = value;
                else Debug.LogError("Setting proxy UserId when ReferenceObject not exist!");
            }
        }
        public Action<IGameObject> OnDestroy
        {
            get { return ReferenceObject?.OnDestroy; }
            set
            {
                if (ReferenceObject != null) ReferenceObject.OnDestroy = value;
            }
        }

        /// <summary>
        /// A proxy with no target counts as destroyed, which is its state after the factory's
        /// SendToCache clears the reference.
        /// </summary>
        public bool IsDestroyed => ReferenceObject == null || ReferenceObject.IsDestroyed;

        public NetworkIdentity NetworkIdentity
        {
            get { return ReferenceObject?.NetworkIdentity; }
            set
            {
                if (ReferenceObject != null)
                    ReferenceObject.NetworkIdentity = value;

            }
        }

        public List<ObjectGroup> AdditiveGroups => ReferenceObject?.AdditiveGroups;
        public List<ObjectGroup> GetGroups => ReferenceObject?.GetGroups;

        public bool BelongsToUser
        {
            // The getter throws without a target, while the setter silently skips.
            get { return ReferenceObject.BelongsToUser; }
            set
            {
                if (ReferenceObject != null)
                    ReferenceObject.BelongsToUser = value;
            }
        }

        public Action<bool> OnChangeBelongToUser
        {
            get { return ReferenceObject?.OnChangeBelongToUser; }
            set
            {
                if (ReferenceObject != null)
                    ReferenceObject.OnChangeBelongToUser = value;
            }
        }

        #endregion



        public IVisualTransform VisualRootTransform => ReferenceObject?.VisualRootTransform;
        public Collider Collider => ReferenceObject?.Collider;

        public void Initialize(GameObjectConfig config)
        {
            Debug.LogError("Кто-то вызвал Initialize у прокси, а не у самого обьекта. Это легитимно?");
            // Logs an error on every call, then forwards; throws when there is no target.
            ReferenceObject.Initialize(config);
        }

        public void AddObjectOverriders(IEnumerable<IObjectOverridePair> overrides)
        {
            ReferenceObject?.AddObjectOverriders(overrides);
        }

        public TObj GetOverrideForObject<TObj>(TObj obj) where TObj : UnityEngine.Object
        {
            // Null when there is no target.
            return ReferenceObject?.GetOverrideForObject(obj);
        }

        /// <summary>
        /// Live transform position when a target exists, otherwise the position saved by
        /// PreReleaseCache.
        /// </summary>
        public Vector3 Position => ReferenceObject?.transform.position ?? objectStorage.Position;

        public void AddConditionMonitorAction(IConditionMonitor conditionMonitor, IAction action, bool status, bool oneUse)
        {
            ReferenceObject?.AddConditionMonitorAction(conditionMonitor, action, status, oneUse);
        }

        public void AddConditionMonitorActions(IConditionMonitor conditionMonitor, List<IAction> actions, bool status, bool oneUse)
        {
            ReferenceObject?.AddConditionMonitorActions(conditionMonitor, actions, status, oneUse);
        }

        public void RemoveConditionMonitor(IConditionMonitor conditionMonitor)
        {
            ReferenceObject?.RemoveConditionMonitor(conditionMonitor);
        }

        public TAspect GetActiveAspect<TAspect>() where TAspect : IAspect
        {
            // default(TAspect) is null when TAspect is a reference type.
            return ReferenceObject != null ? ReferenceObject.GetActiveAspect<TAspect>() : default(TAspect);
        }

        public bool IHaveAspect<TAspect>() where TAspect : IAspect => ReferenceObject?.IHaveAspect<TAspect>() ?? false;

        public void SetActiveAspect(Type interfaceType, Type realisationType)
        {
            ReferenceObject?.SetActiveAspect(interfaceType, realisationType);
        }

        public TAspectRealization SetActiveAspect<TAspect, TAspectRealization>() where TAspect : IAspect where TAspectRealization : TAspect, new()
        {
            return ReferenceObject != null ? ReferenceObject.SetActiveAspect<TAspect, TAspectRealization>() : default(TAspectRealization);
        }


        public void SendToCache()
        {
            // On a proxy that is already cached this only logs a message; the null-conditional
            // call below then does nothing.
            if (ReferenceObject == null)
            {
                Debug.Log("Для прокси IGameObject был вызван SendToCache, когда обьект уже в кеше. Потенциальное место ошибки!");
            }
            ReferenceObject?.SendToCache();
        }

        /// <summary>
        /// 0 stands for "no target" here.
        /// </summary>
        public int GetInstanceID() { return ReferenceObject?.GetInstanceID() ?? 0; }

        #region IUseCache
        public void InitializeCache()
        {
            // Logs an error on every call, then forwards only when a target exists.
            Debug.LogError("Кто-то вызвал InitializeCache у прокси, а не у самого обьекта. Это легитимно?");
            ReferenceObject?.InitializeCache();
        }
        public void ReleaseCache()
        {
            Debug.LogError("Кто-то вызвал ReleaseCache у прокси, а не у самого обьекта. Это легитимно?");
            ReferenceObject?.ReleaseCache();
        }
        /// <summary>
        /// ProxyNetworkObjectFactory.SendToCache calls this before it sets ReferenceObject to null;
        /// the order matters, because once the reference is cleared there is nothing left to copy.
        /// The three values copied are exactly those the getters above fall back to.
        /// </summary>
        public override void PreReleaseCache()
        {
            if (ReferenceObject == null)
            {
                Debug.LogError("Нулевой ReferenceObject в PreReleaseCache. Очень странно!");
                return;
            }
            objectStorage.Position =  ReferenceObject.transform.position;
            objectStorage.GameObjectConfig = ReferenceObject.GameObjectConfig;
            objectStorage.UserId = ReferenceObject.UserId;
        }
        #endregion

        /// <summary>
        /// Gives the base class this proxy typed as INetworkGameObject.
        /// </summary>
        protected override INetworkGameObject GetSelfInterface() { return this; }

        /// <summary>
        /// A proxy equals itself and whatever it currently wraps, so proxy.Equals(target) is true;
        /// whether target.Equals(proxy) holds depends on the target's own Equals.
        /// </summary>
        public bool Equals(IGameObject other)
        {
            return ReferenceEquals(other, this) || ReferenceEquals(other, ReferenceObject);
        }

        public bool Equals(INetworkGameObject other)
        {
            return ReferenceEquals(other, this) || ReferenceEquals(other, ReferenceObject);
        }

        public override bool Equals(object obj)
        {
            // Null and anything that is not an IGameObject compare unequal; otherwise this goes to
            // Equals(IGameObject).
            IGameObject o = obj as IGameObject;
            if (o == null)
                return false;
            return Equals(o);
        }

        public override int GetHashCode()
        {
            // Identity hash from object, since ProxyObject does not override it.
            return base.GetHashCode();
        }
        #region IHasMorphing

        

        public void SetMorphStack(Stack<MorphingObject> stack, float startMorphingTime, float morphingTime)
        {
            ReferenceObject?.SetMorphStack(stack, startMorphingTime, morphingTime);
        }
        public IGameObject Morph(GameObjectConfig to, float time, MorphOption migrationOptions)
        {
            // Hands back the target's result as is, so the caller may receive an unwrapped object
            // rather than this proxy; null with no target.
            return ReferenceObject?.Morph(to, time, migrationOptions);
        }
        public IGameObject DeMorph()
        {
            // With no target the proxy returns itself, as there is nothing to de-morph.
            if (ReferenceObject != null)
            {
                IGameObject res = ReferenceObject?.DeMorph();
                // Static object.Equals: when DeMorph returns the current target, the proxy is
                // returned instead so callers keep the stable handle.
                if (Equals(res, ReferenceObject))
                    res = this;
                return res;
            }
            return this;

        }
        

        #endregion

    }
}
