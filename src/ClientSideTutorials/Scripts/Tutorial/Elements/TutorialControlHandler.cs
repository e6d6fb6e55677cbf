/*
 * Holds the tutorial's player-side control state: the two joysticks, the controlled unit and its
 * active gun, the current enemy wave, and pools of ability objects. The constructor publishes
 * itself as Instance, so other tutorial scripts reach it statically. SetUnit supplies the Unit
 * that the weapon, spawn and targeting methods pass on. AddWaveElement tracks enemies until each
 * is destroyed, and the last destruction raises the success event through TutorialEventsCtrl;
 * FailWave instead unsubscribes and caches them without raising it. Boomerangs, flame grenades and
 * their explosion effects are reused once free, and are loaded from Resources only when none is
 * free.
 */
namespace ClientSideTutorials.Scripts.Tutorial.Elements
{
    using System.Collections.Generic;
    using Assets.Scripts.UI.Weapons;
    using ClientSideTutorials.Scripts.Skills;
    using Core;
    using Core.Configs.TargetingSystem;
    using Core.GameLogic.Guns;
    using Core.Shared.GameLogic.Aspects.ControlAspects;
    using Core.Shared.GameLogic.Aspects.FireAspects;
    using Core.Shared.GameLogic.GameObjects;
    using Core.UI.SlotsElements;
    using UnityEngine;

    public class TutorialControlHandler
    {
        public JoysticReference MovementJoystick;
        public JoysticReference FiringJoystick;
        /// <summary>
        /// Index of the gun last selected through SetWeapon; it starts at 0 and is reset to 0
        /// whenever it reaches the unit's gun count.
        /// </summary>
        private byte currentGunIndex = 0;

        /// <summary>
        /// Set by the most recent constructor call, so a newer handler replaces the earlier one for
        /// every static caller.
        /// </summary>
        public static TutorialControlHandler Instance { get; private set; }

        public IGameObject Unit { get; private set; }

        public bool IsAbleMove { get; private set; }

        private List<IGameObject> currentWave = new List<IGameObject>();
        /// <summary>
        /// Event raised when the wave empties; each AddWaveElement call overwrites it, so the name
        /// from the last call wins for the whole wave.
        /// </summary>
        private string SuccessEventName { get; set; }

        private TargetingConfig abilitiesTargetingConfig;

        public List<TutorialBumerangBehaviour> Bumerangs = new List<TutorialBumerangBehaviour>();

        private const string BUMERANG_PATH = "Skills/TutorialBumerang";

        public List<TutorialFireGrenadeBehaviour> FlameGrenades = new List<TutorialFireGrenadeBehaviour>();
        public List<TutorialParticleObjects> GrenadesFlames = new List<TutorialParticleObjects>();

        private const string FLAME_GRENADE_PATH = "Skills/TutorialFlameGrenade";
        private const string FLAME_FX_PATH = "Skills/TutorialFireGrenadeExplosion";

        public TutorialControlHandler(SlotJoystickElement movementJoystick, SlotJoystickElement firingJoystick, TargetingConfig abilitiesTargeting)
        {
            Instance = this;

            this.MovementJoystick = new JoysticReference(movementJoystick);
            this.MovementJoystick.UpdateScreenCoordinates();
            this.FiringJoystick = new JoysticReference(firingJoystick);
            this.FiringJoystick.UpdateScreenCoordinates();
            this.abilitiesTargetingConfig = abilitiesTargeting;
        }

        /// <summary>
        /// Subscribes to gun changes on the unit's fire-control aspect and pushes the current gun
        /// to AmmoLabel right away, so the label matches the gun that is already active instead of
        /// waiting for the next change.
        /// </summary>
        public void SetUnit(IGameObject unit)
        {
            this.Unit = unit;
            IFireControlAspect unitGunAspect = unit.GetActiveAspect<IFireControlAspect>();
            if (unitGunAspect != null)
            {
                unitGunAspect.OnChangeActiveGun += this.OnChangeActiveGun;
                if (unitGunAspect.ActiveGun != null)
                {
                    this.OnChangeActiveGun(unitGunAspect.ActiveGun);
                }
            }
        }

        private void OnChangeActiveGun(IGun gun)
        {
            AmmoLabel.instance.SwitchActionGun(gun);
        }

        public void SetMoveState(bool state)
        {
            this.IsAbleMove = state;
        }

        /// <summary>
        /// A new index, or force, selects weaponId; asking again for the current index toggles
        /// between 0 and 1, which expects exactly two guns and logs an error otherwise. Example:
        /// with current 0, SetWeapon(0, false) selects 1, then SetWeapon(1, false) selects 0. Does
        /// nothing when Unit is null or has no fire-control aspect.
        /// </summary>
        public void SetWeapon(byte weaponId, bool force)
        {
            IFireControlAspect gunsAspect = this.Unit?.GetActiveAspect<IFireControlAspect>();
            if (gunsAspect != null)
            {
                if (force || this.currentGunIndex != weaponId)
                {
                    this.currentGunIndex = weaponId;
                }
                else
                {
                    if (gunsAspect.GetGunsCount() != 2)
                    {
                        UnityEngine.Debug.LogError("Error while changing weapon");
                    }

                    this.currentGunIndex = (byte)(weaponId == 0 ? 1 : 0);
                }

                if (this.currentGunIndex >= gunsAspect.GetGunsCount())
                {
                    this.currentGunIndex = 0;
                }

                gunsAspect.SetActiveGun(this.currentGunIndex);
            }
        }

        public void AddWaveElement(IGameObject enemy, string successEventName)
        {
            enemy.OnDestroy += this.OnEnemyDestroy;
            this.currentWave.Add(enemy);
            this.SuccessEventName = successEventName;
        }

        /// <summary>
        /// Unsubscribes before caching each enemy. If caching raises OnDestroy, it then no longer
        /// reaches OnEnemyDestroy and cannot count toward the success event of a failed wave.
        /// </summary>
        public void FailWave()
        {
            foreach (var unit in this.currentWave)
            {
                unit.OnDestroy -= this.OnEnemyDestroy;
                unit.SendToCache();
            }

            this.currentWave.Clear();
        }

        /// <summary>
        /// Raises the success event once the list empties; for example, a wave of three raises it
        /// on the third destruction.
        /// </summary>
        private void OnEnemyDestroy(IGameObject enemy)
        {
            this.currentWave.Remove(enemy);
            if (this.currentWave.Count == 0)
            {
                TutorialEventsCtrl.SetEvent(this.SuccessEventName, true);
            }
        }

        /// <summary>
        /// Reuses the first boomerang whose IsEnabled is false. A new one is loaded from
        /// BUMERANG_PATH, initialized and pooled only when every pooled one is enabled or the pool
        /// is empty.
        /// </summary>
        public void SpawnBoomerang()
        {
            foreach (var bumerangBehaviour in this.Bumerangs)
            {
                if (!bumerangBehaviour.IsEnabled)
                {
                    bumerangBehaviour.Initialize(this.Unit, this.abilitiesTargetingConfig);
                    return;
                }
            }

            var tmpObject = (GameObject)Resources.Load(BUMERANG_PATH);
            var tmpBehaviour = Object.Instantiate(tmpObject).GetComponent<TutorialBumerangBehaviour>();
            tmpBehaviour.Initialize(this.Unit, this.abilitiesTargetingConfig);
            this.Bumerangs.Add(tmpBehaviour);
        }

        /// <summary>
        /// Pools grenades the same way as SpawnBoomerang. Only newly created grenades are hooked to
        /// OnGrenadeDestroy, so reused ones keep the subscription they got at creation.
        /// </summary>
        public void SpawnFlameGrenade()
        {
            foreach (var flameGrenadeBehaviour in this.FlameGrenades)
            {
                if (!flameGrenadeBehaviour.IsEnabled)
                {
                    flameGrenadeBehaviour.Initialize(this.Unit, this.abilitiesTargetingConfig);
                    return;
                }
            }

            var tmpObject = (GameObject)Resources.Load(FLAME_GRENADE_PATH);
            var tmpBehaviour = Object.Instantiate(tmpObject).GetComponent<TutorialFireGrenadeBehaviour>();
            tmpBehaviour.Initialize(this.Unit, this.abilitiesTargetingConfig);
            this.FlameGrenades.Add(tmpBehaviour);
            tmpBehaviour.OnDestroy += this.OnGrenadeDestroy;
        }

        public IGameObject GetTarget()
        {
            return TutorialFireGrenadeBehaviour.GetTarget(this.Unit, this.abilitiesTargetingConfig);
        }

        /// <summary>
        /// Reuses an inactive flame effect by moving it to the explosion point and activating it;
        /// otherwise it instantiates a new one at that position and adds it to the pool.
        /// </summary>
        private void OnGrenadeDestroy(Vector3 position)
        {
            foreach (var flameParticle in this.GrenadesFlames)
            {
                if (!flameParticle.gameObject.activeSelf)
                {
                    flameParticle.transform.position = position;
                    flameParticle.gameObject.SetActive(true);
                    return;
                }
            }

            var tmpObject = (GameObject) Resources.Load(FLAME_FX_PATH);
            var tmpGameObj = Object.Instantiate(tmpObject, position, new Quaternion());
            this.GrenadesFlames.Add(tmpGameObj.GetComponent<TutorialParticleObjects>());
        }
    }
}
