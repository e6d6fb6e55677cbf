/*
 * Base class for one visual piece of a gun. GunVisualObject forwards owner, activation, release,
 * per-frame update, affector and fire-phase calls to it, and it turns these into protected hooks
 * for subclasses. Phases that have a configured offset are queued with a due time and dispatched
 * from Update once due; other phases pass straight through. When a StartFire or StopFire is
 * dispatched while delays are pending, a pending opposite phase is flushed first, so the pair
 * keeps its order.
 */
using Core.GameLogic.Guns;
using Core.Shared.GameLogic.Aspects.FireAspects;
using Core.Shared.GameLogic.GameObjects;
using System.Collections.Generic;
using UnityEngine;

namespace Core.Visual.Guns
{
    public abstract class GunVisualPartBase
    {
        protected abstract void AfterChangeOwner();

        protected abstract void OnRelease();

        protected abstract void OnDisableGun();

        protected abstract void OnUpdate();

        protected abstract void OnFirePhaseChanged(FirePhase newPhase);

        /// <summary>
        /// Delay in seconds per phase, taken from the config; only the first entry for each phase
        /// is kept.
        /// </summary>
        protected Dictionary<FirePhase, float> Offsets = new Dictionary<FirePhase, float>();
        /// <summary>
        /// Pending phases with absolute due times, Time.time plus the offset; cleared by DisableGun
        /// and Release.
        /// </summary>
        protected readonly List<FirePhaseOffset> activeOffsetets = new List<FirePhaseOffset>();
        private IGameObject owner;

        protected GunVisualPartBase(GunVisualObject gun, GunVisualPartBaseConfig config)
        {
            Gun = gun;
            // Assigning through the property runs BeforeOwnerDestroy and AfterChangeOwner during
            // construction, before any derived constructor body sets its fields, so overrides must
            // not depend on those fields.
            Owner = gun.Owner;

            if (config != null && config.FirePhaseOffsets != null)
            {
                foreach (var offset in config.FirePhaseOffsets)
                {
                    if (Offsets.ContainsKey(offset.FirePhase))
                    {
                        continue;
                    }
                    Offsets.Add(offset.FirePhase, offset.Offset);
                }
            }
        }

        protected GunVisualObject Gun { get; }

        protected bool IsActive { get; private set; }

        protected IGameObject Owner
        {
            get => owner;
            private set
            {
                // Runs while the old owner is still set, which is null on the first assignment.
                BeforeOwnerDestroy();
                owner = value;
                AfterChangeOwner();
            }
        }

        protected virtual void BeforeOwnerDestroy()
        {
        }

        public void SetOwner(IGameObject newOwner)
        {
            Owner = newOwner;
        }

        public void Update()
        {
            OnUpdate();
            // The subclass update runs first, so a phase that becomes due this frame reaches
            // OnFirePhaseChanged after this frame's OnUpdate.
            UpdateOffsets();
        }

        public virtual void SetVisualRoot(IVisualTransform rooTransform)
        {
        }

        public void AddAffector(IAffector affector)
        {
            OnAddAffector(affector);
        }

        public void RemoveAffector(IAffector affector)
        {
            OnRemoveAffector(affector);
        }

        public void FirePhaseChanged(FirePhase newPhase)
        {
            if (Offsets.ContainsKey(newPhase))
            {
                // Example: with a StartFire offset of 0.2 and the phase arriving at time 10, an
                // entry due at 10.2 is queued; repeated arrivals queue separate entries.
                activeOffsetets.Add(new FirePhaseOffset
                {
                    FirePhase = newPhase,
                    Offset = Time.time + Offsets[newPhase]
                });
            }
            else
            {
                ProcessNewEvent(newPhase);
            }
        }

        public void ActivateGun()
        {
            IsActive = true;
            OnActivate();
        }

        public void DisableGun()
        {
            IsActive = false;
            activeOffsetets.Clear();
            OnDisableGun();
        }

        public void Release()
        {
            OnRelease();
            activeOffsetets.Clear();
        }

        protected virtual void OnActivate()
        { }

        protected virtual void OnAddAffector(IAffector affector)
        { }

        protected virtual void OnRemoveAffector(IAffector affector)
        { }

        public void StopFire()
        {
            if (Owner.gameObject != null)
            {
                // Sent straight to the hook, bypassing the offsets and the pending queue.
                OnFirePhaseChanged(FirePhase.StopFire);
            }
        }

        private void UpdateOffsets()
        {
            if (activeOffsetets.Count <= 0)
            {
                return;
            }

            // The scan restarts after each dispatch, since dispatching may remove other entries.
            for (var i = 0; i < activeOffsetets.Count; i++)
            {
                if (activeOffsetets[i].Offset > Time.time)
                {
                    continue;
                }

                var phase = activeOffsetets[i].FirePhase;
                // The entry is removed before dispatch, so the pending-count check in
                // ProcessNewEvent counts only the other entries.
                activeOffsetets.RemoveAt(i);
                ProcessNewEvent(phase);
                i = -1;
            }
        }

        /// <summary>
        /// Only StartFire and StopFire trigger a flush of the opposite pending phase; every other
        /// phase is simply dispatched.
        /// </summary>
        private void ProcessNewEvent(FirePhase newPhase)
        {
            if (activeOffsetets.Count > 0)
            {
                switch (newPhase)
                {
                    case FirePhase.StartFire:
                        EnvokeDelayedEvent(FirePhase.StopFire);
                        break;
                    case FirePhase.StopFire:
                        EnvokeDelayedEvent(FirePhase.StartFire);
                        break;
                    default:
                        break;
                }
            }

            if (Owner.gameObject != null)
            {
                OnFirePhaseChanged(newPhase);
            }
        }

        /// <summary>
        /// Dispatches the phase at most once, however many matching entries are pending, then
        /// removes them all; for example, two pending StopFire entries produce one StopFire call.
        /// </summary>
        private void EnvokeDelayedEvent(FirePhase newPhase)
        {
            if (activeOffsetets.Count <= 0)
            {
                return;
            }

            foreach (var offset in activeOffsetets)
            {
                if (offset.FirePhase != newPhase)
                {
                    continue;
                }

                if (Owner.gameObject != null)
                {
                    OnFirePhaseChanged(newPhase);
                }

                break;
            }

            RemoveDelayedEvents(newPhase);
        }

        private void RemoveDelayedEvents(FirePhase newPhase)
        {
            if (activeOffsetets.Count <= 0)
            {
                return;
            }

            activeOffsetets.RemoveAll(x => x.FirePhase == newPhase);
        }

        protected bool IsVisible()
        {
            var fogOfWarActorAspect = Owner.GetActiveAspect<Shared.GameLogic.Aspects.IFogOfWarActorAspect>();
            // An owner without a fog-of-war aspect counts as visible.
            return fogOfWarActorAspect == null || fogOfWarActorAspect.IsVisible;
        }

        protected bool IsVisible(IGameObject target)
        {
            var fogOfWarActorAspect = target?.GetActiveAspect<Shared.GameLogic.Aspects.IFogOfWarActorAspect>();
            // A null target, or one without a fog-of-war aspect, counts as not visible, unlike the
            // owner check above.
            return fogOfWarActorAspect != null && fogOfWarActorAspect.IsVisible;
        }

        protected bool IsVisible(Vector3 position)
        {
            // Asks the global fog controller whether the point is revealed.
            return Shared.FogOfWar.FogOfWarManager.FogController.IsRevealed(position);
        }

        protected bool IsVisible(IGameObject target, Vector3 position)
        {
            // True when any of the owner, the target or the position is visible; evaluation stops
            // at the first true result.
            return IsVisible() || IsVisible(target) || IsVisible(position);
        }
    }

    /// <summary>
    /// Visual part of a gun with its gun and its config typed.
    /// </summary>
    public abstract class GunVisualPartBase<TGun, TConfig> : GunVisualPartBase
        where TGun : GunVisualObject
        where TConfig : GunVisualPartBaseConfig
    {
        protected GunVisualPartBase(TGun gun, TConfig config) : base(gun, config)
        {
        }
    }
}
