/*
 * Shows a cached marker at the controlled unit's weapon damage range, facing the unit's facing
 * direction, but only while the weapon-range setting is on. StartAspect subscribes to the owner's
 * respawn aspect. Each unit creation that yields a controlled unit belonging to the user creates
 * the marker and watches that unit's destruction. LateUpdate moves the marker or hides it on every
 * call. The marker goes back to the factory cache when the unit is destroyed or on Release, and
 * fireRangeObject is the state these paths share.
 */
using Core.Visual;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.FireAspects;
using Core.Shared.GameLogic.GameObjects;
using Core.Shared.Visual;
using UnityEngine;


namespace Core.GameLogic.Aspects
{
    public class FireRangeVisualAspect : BaseAspect, IFireRangeVisualAspect
    {
        /// <summary>
        /// The client's global factory both spawns the marker and takes it back through
        /// SendToCache.
        /// </summary>
        private static global::Core.Factories.GameObjectClientFactory GameObjectFactory => global::Core.Client.Game.GameObjectFactory;

        /// <summary>
        /// Holds the current marker, or null when there is none or after it was sent back to the
        /// cache.
        /// </summary>
        private IVisualObject fireRangeObject;

        private Core.Shared.GameLogic.Aspects.Configs.FireRangeVisualAspectConfig Config => GetConfig<Core.Shared.GameLogic.Aspects.Configs.FireRangeVisualAspectConfig>();

        public override void StartAspect()
        {
            // With the setting off nothing is subscribed, and Release checks the same flag to skip
            // unsubscribing.
            if (!SettingsCtrl.showWeaponRange)
                return;

            // Without a respawn aspect on the owner, OnUnitCreated is never wired and no marker is
            // ever made.
            var respawnAspect = Owner.GetActiveAspect<IUnitRespawnControlAspect>();
            if (respawnAspect != null)
                respawnAspect.OnUnitCreated += OnUnitCreated;
        }

        public override void Release()
        {
            if (!SettingsCtrl.showWeaponRange)
                return;

            var respawnAspect = Owner.GetActiveAspect<IUnitRespawnControlAspect>();
            if (respawnAspect != null)
                respawnAspect.OnUnitCreated -= OnUnitCreated;

            // Detaches the destroy handler from whichever unit is controlled at release time.
            var myUnit = Owner?.GetUserControlledUnit();
            if (myUnit != null)
                myUnit.OnDestroy -= OnControlledUnitDestroy;

            if (fireRangeObject != null)
                GameObjectFactory.SendToCache(fireRangeObject);
            fireRangeObject = null;
        }

        private void OnUnitCreated()
        {
            var myUnit = Owner?.GetUserControlledUnit();

            // Markers are created only for units that belong to the local user.
            if (myUnit != null && myUnit.BelongsToUser)
            {
                CreateRangeObject();
                myUnit.OnDestroy += OnControlledUnitDestroy;
            }
        }

        private void LateUpdate()
        {
            if (!SettingsCtrl.showWeaponRange)
                return;

            var myUnit = Owner?.GetUserControlledUnit();

            // Does nothing until a marker exists, so a missing prefab or a destroyed unit leaves
            // this method idle.
            if (myUnit != null && fireRangeObject != null)
            {
                var gun = myUnit.GetActiveAspect<IFireControlAspect>()?.ActiveGun;
                var faceAspect = myUnit.GetActiveAspect<IFaceDirectionAspect>();
                var faceDir = faceAspect?.FaceDirection;

                // Hides the marker when there is no active gun, the gun config disallows it, or no
                // facing direction is known.
                if (gun != null && gun.GunConfig.CanShowWeaponRange && faceDir != null)
                {
                    Show(true);
                    // Example: unit at (10,0,5), DamageRange 8, facing (0,0,1) puts the marker at
                    // (10,0,13), rotated to look along (0,0,1).
                    fireRangeObject.transform.position = myUnit.Position + gun.DamageRange * faceDir.Value;
                    fireRangeObject.transform.rotation = Quaternion.LookRotation(faceDir.Value);
                }
                else
                {
                    Show(false);
                }
            }
        }

        private void OnControlledUnitDestroy(IGameObject controlledUnit)
        {
            controlledUnit.OnDestroy -= OnControlledUnitDestroy;

            // The reference is cleared after caching, so LateUpdate and Show no longer reach the
            // pooled object.
            if (fireRangeObject != null)
                GameObjectFactory.SendToCache(fireRangeObject);
            fireRangeObject = null;
        }

        private void Show(bool value)
        {
            // Returns when there is no marker or its game object is gone.
            if (fireRangeObject?.gameObject == null)
                return;

            // SetActive is called only when the requested state differs from the current one.
            if (value && fireRangeObject.gameObject.activeSelf)
                return;
            if (!value && !fireRangeObject.gameObject.activeSelf)
                return;

            fireRangeObject.gameObject.SetActive(value);
        }

        private void CreateRangeObject()
        {
            // With no prefab it logs and leaves the marker null.
            if (Config.fireRangePrefab == null) 
            {
                Debug.LogErrorVisuals("You has missed visual prefab!!!");
                return;
            }

            // Any previous marker is cached first, so repeated unit creations do not leave an
            // extra marker behind.
            if (fireRangeObject != null)
                GameObjectFactory.SendToCache(fireRangeObject);

            // Spawned at this aspect's own transform, and LateUpdate later moves it into place.
            fireRangeObject = GameObjectFactory.CreateObject(transform.position, transform.rotation, Config.fireRangePrefab);
        }
    }
}
