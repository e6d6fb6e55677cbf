/*
 * Wraps a Unity ParticleSystem as a pooled visual object and maps effect attachment slots to
 * transform node names. Initialize reads the options from a config and clears the system.
 * Depending on those options it then plays the system, starts a coroutine that returns the object
 * to the particles factory cache once no particles are alive, and schedules a detach from the
 * parent. Destroy either sends the object to the cache at once or detaches it, stops it and waits
 * for its particles to die. ReleaseCache stops the polling, drops listeners, deactivates the
 * object and clears the proxy's reference to it.
 */
using System.Collections; 
using System.Collections.Generic;
using Core.Factories;
using Core.FogOfWar.Faders;
using Core.Shared.Factories;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.Visual.Particles;
using JetBrains.Annotations;
using UnityEngine;
using Debug = Core.Debug;

namespace Core.Visual.Particles {
    public static class FxTransformExtensions {
        public const string FX_TRANSFORM_ROOT = "Fx-Root"; 
        public const string FX_TRANSFORM_BODY = "Fx-Body"; 
        public const string FX_TRANSFORM_BODY_BONE = "BoadyBone"; 
        public const string FX_TRANSFORM_HEAD = "Fx-Head"; 
        public const string FX_TRANSFORM_HEAD_BONE = "HeadBone"; 
        public const string FX_TRANSFORM_OVER_HEAD = "Fx-OverHead"; 
        public const string FX_TRANSFORM_HAND_BONE_LEFT = "LeftHandBone"; 
        public const string FX_TRANSFORM_HAND_BONE_RIGHT = "RightHandBone"; 
        
        
        /// <summary>
        /// Maps each slot to the child node name where effects attach; Gun returns the literal
        /// "GUN" instead of a constant.
        /// </summary>
        public static string GetNodeName(this FxTransformType type) {
            switch (type) {
                case FxTransformType.Root:
                    return FX_TRANSFORM_ROOT;
                case FxTransformType.Body:
                    return FX_TRANSFORM_BODY;
                case FxTransformType.BodyBone:
                    return FX_TRANSFORM_BODY_BONE;
                case FxTransformType.Gun:
                    return "GUN";
                case FxTransformType.Head:
                    return FX_TRANSFORM_HEAD;
                case FxTransformType.HeadBone:
                    return FX_TRANSFORM_HEAD_BONE;
                case FxTransformType.OverHead:
                    return FX_TRANSFORM_OVER_HEAD;
                case FxTransformType.LeftHandBone:
                    return FX_TRANSFORM_HAND_BONE_LEFT;
                case FxTransformType.RightHandBone:
                    return FX_TRANSFORM_HAND_BONE_RIGHT;
                // An unlisted value logs an error and falls back to the root node name, so the
                // caller still gets a usable name.
                default:
                    Debug.LogError("Unnown FxTransformType type! " + type);
                    return FX_TRANSFORM_ROOT;
            }
        }
    }
    
    [RequireComponent(typeof(ParticleSystem))]
    public class ParticleObject : MonoBehaviour, IProxyTarget<IParticleObject>, IParticleObject {
        /// <summary>
        /// Seconds between liveness checks in AutoDestroyCorotinue, so the object reaches the cache
        /// up to this long after its last particle dies.
        /// </summary>
        private const float ALIVE_CHEKINK_DELAY = 0.5f;

        private ParticleOptions options;
        private ParticleSystem particle;
        private Coroutine autoDestroyCoroutine;
        private IVisualTransform parent;
        private ParticleConfig particleConfig;
        private ProxyParticleObject proxyObject;

        private IFogOfWarActorAspect fogOfWarActorAspect;

        #region IParticleObject

        public HashSet<IVisualTransform> CildTransforms { get; } = new HashSet<IVisualTransform>();

        /// <summary>
        /// Created on first access and reused until ReleaseCache clears it, so each stay out of the
        /// cache gets its own proxy.
        /// </summary>
        public IParticleObject ProxyObject =>
            proxyObject ?? (proxyObject = new ProxyParticleObject {ReferenceObject = this});

        public IFaderElement Fader {
            get { return particleFader; }
        }

        public IVisualTransform Parent {
            get { return parent; }
            // VisualTransformHelper updates the parent field through the ref argument, so the
            // field must not be assigned directly.
            set { VisualTransformHelper.SetParent(this, value, ref parent); }
        }

        /// <summary>
        /// Reports false when there is no particle system.
        /// </summary>
        public bool IsPlaying => particle?.isPlaying ?? false;

        /// <summary>
        /// IsAlive(true) also counts child particle systems, so auto-destroy waits for nested
        /// emitters too.
        /// </summary>
        protected bool IsAlive => particle?.IsAlive(true) ?? false;

        protected ParticleFogOfWarFader particleFader = new ParticleFogOfWarFader();

        #endregion

        public event System.Action<IParticleObject> OnParticleDestroy;
        
        #region IUseCache

        public CacheObjectReceiveType CacheObjectReceiveType {
            get { return CacheObjectReceiveType.DisableInCache; }
        }
        
        public bool BelongsToUser { get; set; }

        #endregion

        public void Initialize(ParticleConfig config) {
            particleConfig = config;
            options = config.GetParticleOptions();

            // Clears particles left over from an earlier use of this pooled object before any
            // replay.
            Clear();

            if (options.AutoPlay) {
                Play();
            }

            if (options.Destroy == ParticleOptions.DestroyMode.AutoWhenEnd) {
                StartAutoDestroy();
            }

            if (options.DetachFromParent) {
                // The detach runs after a yield through the shared coroutines controller;
                // CheckForDetachFromParent checks the option and the parent again at that point.
                SharedSingletons.CoroutinesController.WaitForYield(CheckForDetachFromParent);
            }
        }

        public void InitializeCache() {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Stops the polling before deactivating, and nulls OnParticleDestroy so the previous
        /// user's handlers are not called on the next use.
        /// </summary>
        public void ReleaseCache() {
            StopAutoDestroy();
            OnParticleDestroy = null;
            gameObject.SetActive(false);

            if (proxyObject != null) {
                proxyObject.ReferenceObject = null;
                proxyObject = null;
            }
        }

        public bool AddChild(IVisualTransform child, string nodeName = null, bool canAddTooRoot = true) {
            // Only attaching to this object's root is supported: any node name, or canAddTooRoot
            // set to false, returns false and leaves the child untouched.
            if (!string.IsNullOrEmpty(nodeName) || canAddTooRoot == false) {
                return false;
            }

            child.Parent = this;
            return true;
        }

        public bool AddChild(IVisualTransform child, Transform targetTransform) {
            // Accepts only this object's own transform as the target; any other transform returns
            // false.
            if (targetTransform != transform) {
                return false;
            }

            child.Parent = this;
            return true;
        }

        public void Play() {
            if (options.ClearOnPlay) {
                Clear();
            }

            particle?.Play();
        }

        public void Stop() {
            particle?.Stop();

            if (options.ClearOnStop) {
                Clear();
            }
        }

        public void Clear() {
            particle?.Clear();
        }

        /// <summary>
        /// ManualInstant goes straight to the cache. ManualWhenEnd detaches, stops emission and
        /// lets the polling return the object once existing particles die. AutoWhenEnd reaches the
        /// default branch and only logs an error.
        /// </summary>
        public void Destroy() {
            switch (options.Destroy) {
                case ParticleOptions.DestroyMode.ManualInstant:
                    SendToCache();
                    break;
                case ParticleOptions.DestroyMode.ManualWhenEnd:
                    Parent = null;
                    Stop();
                    StartAutoDestroy();
                    break;
                default:
                    Debug.LogErrorVisuals("Not implement Particle destroying type");
                    break;
            }
        }
        
        public ParticleConfig GetConfig() {
            return particleConfig;
        }

        protected void StartAutoDestroy() {
            // Stops any running loop first, so only one polling coroutine exists at a time.
            StopAutoDestroy();
            autoDestroyCoroutine = StartCoroutine(AutoDestroyCorotinue());
        }

        protected void StopAutoDestroy() {
            if (autoDestroyCoroutine != null) {
                StopCoroutine(autoDestroyCoroutine);
            }

            autoDestroyCoroutine = null;
        }

        /// <summary>
        /// Polls rather than waiting a fixed time: particles that die at 1.2 s are noticed at the
        /// 1.5 s check, and the object is then sent to the cache exactly once.
        /// </summary>
        protected IEnumerator AutoDestroyCorotinue() {
            while (true) {
                yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(ALIVE_CHEKINK_DELAY));
                if (IsAlive == false) {
                    SendToCache();
                    break;
                }
            }
        }

        /// <summary>
        /// Listeners are told first, while the parent is still set; then the object is detached and
        /// handed to the factory cache.
        /// </summary>
        protected void SendToCache() {
            OnParticleDestroy?.Invoke(this);
            Parent = null;
            Client.Game.ParticlesFactory.SendToCache(this);
        }

        protected void CheckForDetachFromParent() {
            if (options.DetachFromParent && Parent != null) {
                Parent = null;
            }
        }

        [UsedImplicitly]
        protected virtual void Awake() {
            // RequireComponent ensures the ParticleSystem exists; all child renderers are handed
            // to the fader for fog-of-war fading.
            particle = GetComponent<ParticleSystem>();
            var renderers = GetComponentsInChildren<Renderer>();

            particleFader.Initialize(this);
            Fader.Initialize(transform, renderers);
        }

        [UsedImplicitly]
        protected virtual void OnEnable() {
            // Unity stops coroutines when the object is deactivated, so a live handle means
            // polling was cut off and is restarted. After ReleaseCache the handle is null, so
            // reactivation from the cache does not restart it.
            if (autoDestroyCoroutine != null) {
                StartAutoDestroy();
            }
        }

        [UsedImplicitly]
        protected void OnDestroy() {
            Fader.Release();
        }
    }
}
