/*
 * Keeps one pooled gun visual for each gun id of the owner's guns and shows only the gun that the
 * fire control aspect reports as active. When all aspects have started it builds every visual
 * hidden, shows the active one, and then subscribes to fire, visual and affector events; Release
 * unsubscribes from the same events and returns the visuals. Fire-phase changes, affector changes
 * and per-frame updates go only to the active gun. Each time the active gun changes, listeners on
 * OnChangeActiveGun are told.
 */
using System;
using System.Collections.Generic;

using Core.GameLogic.Aspects.Configs.Visual;
using Core.GameLogic.Guns;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Aspects.FireAspects;
using Core.Shared.GameLogic.GameObjects;
using Core.Visual.Guns;

using JetBrains.Annotations;

using UnityEngine;

using Shared.Core.PlayerGuns;

namespace Core.GameLogic.Aspects
{
    public class GunVisualAspect : BaseAspect, IGunVisualAspect
    {
        /// <summary>
        /// A visual with this object name is destroyed outright in DestroyGuns rather than sent
        /// back to the factory cache.
        /// </summary>
        public const string EMPTY_GUN_NAME = "EmptyGun";

        /// <summary>
        /// Keyed by the gun model's GunId, so guns sharing an id share one visual.
        /// </summary>
        private Dictionary<string, GunVisualObject> gunsContainer = new Dictionary<string, GunVisualObject>();
        private GunVisualObject activeGun;
        private bool switchOffVisualWeapon;

        /// <summary>
        /// Raised after every active-gun switch and once more at the end of InitializeGuns, so
        /// listeners hear at least once even when the owner has no fire control aspect.
        /// </summary>
        public Action OnChangeActiveGun { get; set; }

        /// <summary>
        /// Reports NaN while no gun is active.
        /// </summary>
        public GunAnimationSnatchType ActiveGunSnatchType => activeGun?.SnatchType ?? GunAnimationSnatchType.NaN;

        public bool SwitchOffVisualWeapon
        {
            get { return switchOffVisualWeapon; }
            // The value is passed straight to the active gun's SetActive, so true shows the weapon
            // and false hides it; SetActiveGun applies the same flag to any gun made active later.
            set
            {
                switchOffVisualWeapon = value;
                activeGun?.SetActive(switchOffVisualWeapon);
            }
        }

        private GunVisualAspectConfig Config => GetConfig<GunVisualAspectConfig>();

        public override void AllAspectsStarted()
        {
            InitializeGuns();
            
            // Set after InitializeGuns through the property, so the first active gun is shown too.
            SwitchOffVisualWeapon = true;

            var fireAspect = Owner.GetActiveAspect<IFireControlAspect>();
            if (fireAspect != null)
            {
                fireAspect.OnChangeActiveGun += SetGunVisualActive;
                fireAspect.OnFirePhaseChanged += OnFirePhaseChanged;
            }

            var visualAspect = Owner.GetActiveAspect<IVisualAspect>();
            if(visualAspect != null)
            {
                visualAspect.OnBeforeDestroySomeVisual += OnBeforeDestroySomeVisual;
                visualAspect.OnDestroySomeVisual += OnDestroySomeVisual;
                visualAspect.OnCreateSomeVisual += OnCreateSomeVisual;
            }

            var affectorAspect = Owner.GetActiveAspect<IReceiveAffectorAspect>();
            if(affectorAspect != null)
            {
                affectorAspect.OnAddAffector += OnAddAffector;
                affectorAspect.OnRemoveAffector += OnRemoveAffector;
            }
        }

        /// <summary>
        /// Unsubscribes from the same three aspects AllAspectsStarted subscribed to, then returns
        /// every owned visual.
        /// </summary>
        public override void Release()
        {
            var fireAspect = Owner.GetActiveAspect<IFireControlAspect>();
            if (fireAspect != null)
            {
                fireAspect.OnChangeActiveGun -= SetGunVisualActive;
                fireAspect.OnFirePhaseChanged -= OnFirePhaseChanged;
            }

            var visualAspect = Owner.GetActiveAspect<IVisualAspect>();
            if(visualAspect != null)
            {
                visualAspect.OnBeforeDestroySomeVisual -= OnBeforeDestroySomeVisual;
                visualAspect.OnDestroySomeVisual -= OnDestroySomeVisual;
                visualAspect.OnCreateSomeVisual -= OnCreateSomeVisual;
            }

            var affectorAspect = Owner.GetActiveAspect<IReceiveAffectorAspect>();
            if(affectorAspect != null)
            {
                affectorAspect.OnAddAffector -= OnAddAffector;
                affectorAspect.OnRemoveAffector -= OnRemoveAffector;
            }

            DestroyGuns();
        }

        private void InitializeGuns()
        {
            // Clears leftovers first so a repeated call does not stack duplicate visuals under the
            // same ids.
            DestroyGuns();
            var fireAspect = Owner.GetActiveAspect<IFireControlAspect>();
            if (fireAspect != null)
            {
                // All guns are built hidden up front, so later switches only toggle visuals
                // instead of creating them.
                CreateAllGuns(fireAspect.Guns);
                SetGunVisualActive(fireAspect.ActiveGun);
            }

            OnChangeActiveGun?.Invoke();
        }

        private void CreateAllGuns(List<IGun> guns)
        {
            foreach (var gun in guns)
            {
                // Dictionary.Add in CreateNewGun throws on a duplicate key, so ids already present
                // are skipped.
                if(gunsContainer.ContainsKey(gun.GunModel.GunId))
                    continue;

                CreateNewGun(gun);
                gunsContainer[gun.GunModel.GunId].SetActive(false);
            }
        }

        /// <summary>
        /// A gun not built yet, for example one added after start, is created here first, and then
        /// the shared path below activates it. A null gun falls through too and clears the active
        /// gun.
        /// </summary>
        private void SetGunVisualActive(IGun gun)
        {
            if (gun != null)
            {
                if (gunsContainer.ContainsKey(gun.GunModel.GunId))
                {
                    SetActiveGun(gun);
                    return;
                }

                CreateNewGun(gun);
            }

            SetActiveGun(gun);
        }

        [UsedImplicitly]
        protected void Update()
        {
            // Only the active gun is updated each frame; hidden guns get no updates.
            activeGun?.Update();
        }

        private void OnAddAffector(IAffector affector)
        {
            activeGun?.OnAddAffector(affector);
        }

        private void OnRemoveAffector(IAffector affector)
        {
            activeGun?.OnRemoveAffector(affector);
        }

        private void OnFirePhaseChanged(FirePhase newPhase)
        {
            activeGun?.OnFirePhaseChanged(newPhase);
        }

        private void SetActiveGun(IGun gun)
        {
            // The previous gun is hidden before the new one is looked up, so at most one gun is
            // shown at a time.
            activeGun?.SetActive(false);
            // Requires that the gun's id is already in the container, which both callers ensure.
            activeGun = gun != null ? gunsContainer[gun.GunModel.GunId] : null;

            // Re-parents to the owner's current visual root, because that root may have been
            // rebuilt since the gun was last shown.
            if(activeGun != null)
                activeGun.SetVisualRoot(Owner.VisualRootTransform);

            activeGun?.SetActive(switchOffVisualWeapon);

            OnChangeActiveGun?.Invoke();
        }

        private void CreateNewGun(IGun gun)
        {
            var equipmentAspect = Owner?.GetActiveAspect<IEquipmentAspect>();
            // The skin is chosen from the owner's clothes; with no equipment aspect, GetSkin
            // receives null.
            var skinGun = gun.GunConfig.GetSkin(equipmentAspect?.GetClothes());

            var gunVisObject = Client.Game.GunVisualFactory.CreateObject(Vector3.zero, Quaternion.identity, skinGun);
            gunVisObject.InitializeGunVisualObject(skinGun, gun, Owner);

            gunsContainer.Add(gun.GunModel.GunId, gunVisObject);
        }

        private void OnBeforeDestroySomeVisual()
        {
            // Every gun, hidden ones included, is detached from the visual root before part of the
            // visual is destroyed; the two handlers below reattach only the active gun.
            foreach (var gun in gunsContainer.Values)
            {
                gun.SetVisualRoot(null);
            }
        }

        private void OnDestroySomeVisual()
        {
            if (activeGun != null)
                activeGun.SetVisualRoot(Owner.VisualRootTransform);
        }

        private void OnCreateSomeVisual()
        {
            if(activeGun != null)
                activeGun.SetVisualRoot(Owner.VisualRootTransform);
        }

        private void DestroyGuns()
        {
            foreach (var pair in gunsContainer)
            {
                // Only visuals whose owner is unset or equal to this aspect's owner are hidden,
                // detached and returned; any other visual is logged and left alone, yet it still
                // leaves the container through the Clear below.
                if (pair.Value.Owner == null || pair.Value.Owner.Equals(Owner))
                {
                    pair.Value.SetActive(false);
                    pair.Value.SetVisualRoot(null);
                    if (pair.Value.name != EMPTY_GUN_NAME)
                        Client.Game.GunVisualFactory.SendToCache(pair.Value);
                    else
                        UnityEngine.Object.Destroy(pair.Value);
                }
                else
                {
                    Debug.LogErrorVisuals($"Skip not my gun: {pair.Value.Gun?.GunModel?.Prototype} I'm owner: {Owner?.GameObjectConfig?.name} gun owner: {pair.Value.Owner?.GameObjectConfig?.name}");
                }
            }
            gunsContainer.Clear();
            activeGun = null;
        }
    }
}
