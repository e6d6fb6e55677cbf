/*
 * Poolable MonoBehaviour for a gun's visuals. It attaches under the owner's visual root, sets its
 * quality materials by a star rank, and forwards owner, activation, affector, update and
 * fire-phase calls to GunVisualPartBase parts built from the skin config. The factory cache drives
 * InitializeCache and ReleaseCache. ReleaseCache releases and clears the parts and detaches the
 * object, so a reused instance has no parts until InitializeGunVisualObject runs again. Children
 * attach through nodesDictionary, which is rebuilt on each initialization.
 */
using Core.FogOfWar.Faders;
using Core.GameLogic.Aspects.Visuals;
using Core.GameLogic.Guns;
using Core.Shared.Factories;
using Core.Shared.GameLogic.Aspects.FireAspects;
using Core.Shared.GameLogic.Behaviours;
using Core.Shared.GameLogic.GameObjects;
using Shared.Core.PlayerGuns;
using Shared.Models;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Core.Visual.Guns
{
    public class GunVisualObject : MonoBehaviour, IUseCache, IVisualTransform, IVisualObject
    {
        public const string GUN_ROOT_NAME = "GUN";

        /// <summary>
        /// Initialized on this transform during InitializeGunVisualObject and released by
        /// ReleaseCache.
        /// </summary>
        public IFaderElement Fader { get; } = new FogOfWarFader();
        public HashSet<IVisualTransform> CildTransforms { get; } = new HashSet<IVisualTransform>();
        private IVisualTransform parent;

        /// <summary>
        /// Maps node names to transforms for the AddChild overloads; filled by BuildDictionary
        /// during initialization and passed by ref to the shared helpers.
        /// </summary>
        private Dictionary<string, Transform> nodesDictionary = new Dictionary<string, Transform>();

        [SerializeField]
        private GunQualityVisual[] gunQualities;
        protected List<GunVisualPartBase> VisualParts = new List<GunVisualPartBase>();

        /// <summary>
        /// Matches ReleaseCache, which deactivates the GameObject when the object goes back to the
        /// cache.
        /// </summary>
        public CacheObjectReceiveType CacheObjectReceiveType => CacheObjectReceiveType.DisableInCache;
        protected GunSkinConfig SkinConfig { get; set; }

        public IGun Gun { get; private set; }
        public IGameObject Owner { get; private set; }
        public IVisualTransform RooTransform { get; private set; }

        /// <summary>
        /// NaN is returned when there is no skin config.
        /// </summary>
        public GunAnimationSnatchType SnatchType => SkinConfig?.SnatchType ?? GunAnimationSnatchType.NaN;
        /// <summary>
        /// A missing or empty parent node name falls back to GUN_ROOT_NAME, the node this gun
        /// attaches to under its visual root.
        /// </summary>
        public string ParentNodeName => string.IsNullOrEmpty(SkinConfig?.ParentNodeName) ? GUN_ROOT_NAME : SkinConfig.ParentNodeName;
        public GunQualityVisual[] GunQualities => gunQualities;

        public IVisualTransform Parent
        {
            get => parent;
            set => this.SetParent(value, ref parent);
        }

        public bool AddChild(IVisualTransform child, string nodeName = null, bool canAddTooRoot = true)
        {
            return this.AddChild(child, nodeName, canAddTooRoot, ref nodesDictionary);
        }

        public bool AddChild(IVisualTransform child, Transform targetTransform)
        {
            return this.AddChild(child, targetTransform, ref nodesDictionary);
        }

        public void InitializeCache()
        {
            gameObject.SetActive(true);
        }

        public void ReleaseCache()
        {
            // Each part is released before the list is cleared, so it gets its OnRelease, and a
            // reused instance does not keep parts built from an earlier skin config.
            Fader?.Release();

            if (VisualParts.Count > 0)
            {
                foreach (var visualPart in VisualParts)
                {
                    visualPart?.Release();
                }
            }


            VisualParts.Clear();

            // Goes through the Parent setter, so the object is detached from its previous visual
            // parent before it is deactivated.
            Parent = null;
            gameObject.SetActive(false);
        }

        public void InitializeGunVisualObject(GunSkinConfig skinConfig, IGun gun, IGameObject owner)
        {
            Gun = gun;
            Owner = owner;
            SkinConfig = skinConfig;

            // Rank starts at 0. Without an owner it comes from the gun model. With an owner it
            // comes from the selected character's upgrade entry whose key is the gun prototype
            // plus "_upgrade", passing that value plus 2 to CalculateStarsLevel; for example, an
            // upgrade value of 3 is passed as 5. No matching entry leaves rank at 0, and any
            // exception falls back to the gun model's stars.
            int rank = 0;

            if (Owner == null)
            {
                rank = GunVisualCtrl.CalculateStars(Gun.GunModel);
            }
            else
            {
                try
                {
                    InGameUserModel userModel = Client.Game.Data.Users.GetUser(Owner.UserId).InGameUserModel;
                    InGameCharacterModel characterModel = userModel.InGameCharacters[userModel.SelectedCharacter];
                    foreach (var weapon in characterModel.PlayerUpgrades.Weapons)
                    {
                        if (weapon.Key == Gun.GunModel.Prototype + "_upgrade")
                        {
                            rank = GunVisualCtrl.CalculateStarsLevel(weapon.Value + 2);
                            break;
                        }
                    }
                }
                catch (Exception exc)
                {
                    Debug.LogError("Error while trying validate users guns rank! " + exc);
                    rank = GunVisualCtrl.CalculateStars(Gun.GunModel);
                }
            }

            SetGunQualitie(rank);

            // The fader and node dictionary are set up before the skin config check, so a gun
            // without a skin config still gets both but no visual root and no parts.
            Fader.Initialize(transform);

            this.BuildDictionary(ref nodesDictionary);

            if (SkinConfig == null)
            {
                return;
            }

            // Runs before the parts below are created, so the loop inside SetVisualRoot reaches
            // only parts already in the list.
            SetVisualRoot(Owner.VisualRootTransform);

            if (SkinConfig.GunVisualParts != null && SkinConfig.GunVisualParts.Length > 0)
            {
                foreach (var visualConfig in SkinConfig.GunVisualParts)
                {
                    // Create may return null, and such configs add no part.
                    var visual = visualConfig.Create(this);
                    if (visual != null)
                    {
                        VisualParts.Add(visual);
                    }
                }
            }
        }

        public void SetGunQualitie(int rank)
        {
            if (gunQualities != null)
            {
                // Every quality visual receives the same rank.
                foreach (var g in gunQualities)
                {
                    g.SetMaterials(rank);
                }
            }
        }

        /// <summary>
        /// A null root clears Parent and passes null to each part. Otherwise the gun attaches
        /// itself to the new root under ParentNodeName with canAddTooRoot set, and each part
        /// receives the root.
        /// </summary>
        public void SetVisualRoot(IVisualTransform rooTransform)
        {
            RooTransform = rooTransform;

            if (rooTransform == null)
            {
                Parent = null;
                foreach (var visualPart in VisualParts)
                {
                    visualPart?.SetVisualRoot(null);
                }
            }
            else
            {
                rooTransform.AddChild(this, ParentNodeName, true);
                foreach (var visualPart in VisualParts)
                {
                    visualPart?.SetVisualRoot(rooTransform);
                }
            }
        }

        /// <summary>
        /// Activation calls ActivateGun on each part. Deactivation first sends StopFire and then
        /// DisableGun, which also drops pending delayed phases, before the GameObject itself is
        /// toggled.
        /// </summary>
        public void SetActive(bool value)
        {
            if (VisualParts.Count > 0)
            {
                foreach (var visualPart in VisualParts)
                {
                    if (value)
                    {
                        visualPart?.ActivateGun();
                    }
                    else
                    {
                        visualPart?.StopFire();
                        visualPart?.DisableGun();
                    }
                }
            }
            gameObject?.SetActive(value);
        }

        public void UpdateOwner(IGameObject owner)
        {
            // Each part's SetOwner runs its BeforeOwnerDestroy and AfterChangeOwner hooks.
            Owner = owner;
            if (VisualParts.Count > 0)
            {
                foreach (var visualPart in VisualParts)
                {
                    visualPart?.SetOwner(Owner);
                }
            }
        }

        /// <summary>
        /// The Unity per-frame Update drives each part's OnUpdate and dispatches its delayed fire
        /// phases.
        /// </summary>
        public void Update()
        {
            if (VisualParts.Count > 0)
            {
                foreach (var visualPart in VisualParts)
                {
                    visualPart?.Update();
                }
            }
        }

        public void OnAddAffector(IAffector affector)
        {
            if (VisualParts.Count > 0)
            {
                foreach (var visualPart in VisualParts)
                {
                    visualPart?.AddAffector(affector);
                }
            }
        }

        public void OnRemoveAffector(IAffector affector)
        {
            if (VisualParts.Count > 0)
            {
                foreach (var visualPart in VisualParts)
                {
                    visualPart?.RemoveAffector(affector);
                }
            }
        }

        /// <summary>
        /// Each part applies its own configured delay to the phase, so parts may react at different
        /// times.
        /// </summary>
        public void OnFirePhaseChanged(FirePhase newPhase)
        {
            if (VisualParts.Count > 0)
            {
                foreach (var visualPart in VisualParts)
                {
                    visualPart?.FirePhaseChanged(newPhase);
                }
            }
        }

        /// <summary>
        /// The explicit interface members expose the MonoBehaviour's own gameObject, instance ID
        /// and transform.
        /// </summary>
        GameObject IMonoBehaviour.gameObject => gameObject;

        int IHasInstanceID.GetInstanceID() => GetInstanceID();

        Transform IHasTransform.transform => transform;
    }
}
