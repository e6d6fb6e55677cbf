/*
 * Drives a tutorial unit's guns from the attack joystick. AllAspectsStarted subscribes to the
 * joystick when the config marks the unit as the user's, caches the face-direction aspect and
 * builds one gun per equipped gun model, making the first one active. Joystick down and up toggle
 * IsFiring. While firing, Update searches for a target at most about once a second, aims at that
 * target while it lives and otherwise along the joystick, then advances the active gun. Each gun's
 * fire-phase changes are forwarded through OnFirePhaseChanged.
 */
using Core.GameLogic;
using Core.GameLogic.Guns;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Aspects.FireAspects;
using Core.Shared.GameLogic.GameObjects;
using Core.Shared.TargetingSystem;
using static Core.SharedSingletons;
using Core.UI.SlotsElements;
using Shared.Models;
using Shared.UnityHelpers.Collections;
using System;
using System.Collections.Generic;
using ClientSideTutorials.Scripts.Tutorial.Elements;
using UnityEngine;

namespace ClientSideTutorials.Aspects
{
    public class TutorialFireControlAspect : Core.GameLogic.Aspects.BaseAspect, Core.Shared.GameLogic.Aspects.FireAspects.IFireControlAspect
    {
        private bool isFiring = false;
        /// <summary>
        /// When true, Update returns before counting down, aiming or updating the gun.
        /// </summary>
        public bool ForbidUpdateGun = false;

        private float activeGunIndex;

        public IGun ActiveGun { get; private set; }

        /// <summary>
        /// Starting to fire sets the delay to -1 so the next Update searches at once. Stopping
        /// clears ActiveTarget so aiming falls back to the joystick.
        /// </summary>
        public bool IsFiring
        {
            get
            {
                return isFiring;
            }
            set
            {
                isFiring = value;

                if (isFiring)
                {
                    searchingTargetDelay = -1;
                }
                else
                {
                    ActiveTarget = null;
                }
            }
        }

        public Vector3 FiringDirection { get; private set; }
        private Vector3 joystickDirection { get; set; }

        private TutorialFireControlAspectConfig Config => GetConfig<TutorialFireControlAspectConfig>();

        public IGameObject ActiveTarget;

        public INetworkGameObject CurrentActiveTarget { get; private set; }

        public void SetCurrentActiveTarget(INetworkGameObject target)
        {
            CurrentActiveTarget = target;
        }

        /// <summary>
        /// Pushes every built gun into the FinishReloading phase.
        /// </summary>
        public void ReloadAllGuns()
        {
            foreach (IGun gun in guns)
            {
                gun.SynchPhase(FirePhase.FinishReloading);
            }
        }

        private float searchingTargetDelay;
        private IFaceDirectionAspect faceDirectionAspect;
        private List<IGun> guns = new List<IGun>();

        /// <summary>
        /// Does nothing until AllAspectsStarted has found a face-direction aspect.
        /// </summary>
        private void Update()
        {
            if (faceDirectionAspect == null)
                return;

            if (ForbidUpdateGun)
                return;

            // Example: pressing sets the delay to -1, so the first frame searches and resets it to
            // 1. While the stick is held, the next search comes about one second later.
            searchingTargetDelay -= Time.deltaTime;
            if (IsFiring)
            {
                if (searchingTargetDelay < 0)
                {
                    FindTarget();

                    searchingTargetDelay = 1f;
                }
            }
            else
            {
                CurrentActiveTarget = null;
            }

            // A destroyed target is treated like none, so aim returns to the joystick direction.
            if (ActiveTarget != null && !ActiveTarget.IsDestroyed)
            {
                FiringDirection = MathHelper.CalculateTargetFireDirection(Owner, ActiveTarget);
            }
            else
            {
                FiringDirection = joystickDirection;
            }

            // The gun receives the facing direction, not FiringDirection.
            ActiveGun?.Update(IsFiring, faceDirectionAspect.FaceDirection);
        }

        /// <summary>
        /// Searches along the joystick direction, or along the facing when the stick is at rest,
        /// within the active gun's search range. A null result leaves the previous ActiveTarget in
        /// place.
        /// </summary>
        private void FindTarget()
        {
            var aimTarget = ActiveGun?.GunConfig?.TargetingConfig.FindTargetForTutorial(Owner,
                joystickDirection != Vector3.zero ? joystickDirection : faceDirectionAspect.FaceDirection, ActiveGun.GunConfig.TargetingConfig.SearchRange.BaseValue);
            if (aimTarget != null)
            {
                ActiveTarget = aimTarget.Target;
            }
        }

        /// <summary>
        /// The modificators are created before the guns, and the face-direction aspect is cached
        /// here because Update depends on it.
        /// </summary>
        public override void AllAspectsStarted()
        {
            if (Config.IsBelongsToUser)
            {
                TutorialControlHandler.Instance.FiringJoystick.Subscribe(JoysticksType.AttackJoystick, OnJoystickDownMethod, OnJoystickUpMethod, OnJoystickMoveMethod);
            }

            faceDirectionAspect = Owner.GetActiveAspect<IFaceDirectionAspect>();

            IsAbleFiringModificator = new ComplexBoolValue(true);
            IsAbleSearchTargetModificator = new ComplexBoolValue(true);

            InitializeGuns();
        }

        private void SubscribeOnGunEvents(IGun gun)
        {
            gun.OnFirePhaseChanged += SetFirePhase;
        }

        private void SetFirePhase(IGun gun, FirePhase phase)
        {
            OnFirePhaseChanged?.Invoke(phase);
        }

        /// <summary>
        /// Rebuilds the gun list from scratch. Without an equipment aspect or gun list it logs an
        /// error and leaves the list empty. Each model's Prototype id selects the GunConfig that
        /// creates the gun.
        /// </summary>
        private void InitializeGuns()
        {
            guns.Clear();
            IEquipmentAspect equipmentAspect = Owner.GetActiveAspect<IEquipmentAspect>();
            InGameGunModel[] userGuns = equipmentAspect?.GetGuns();

            if (userGuns == null)
            {
                Debug.LogError("Users guns are empty! or missed IEquipmentAspect. object: " + this.name);
                return;
            }

            foreach (InGameGunModel InGameGunModel in userGuns)
            {
                string gunId = InGameGunModel.Prototype;
                GunConfig config = Core.SharedSingletons.ConfigsContainer.GetConfig<GunConfig>(gunId);
                IGun gun = config.Create(Owner, InGameGunModel);
                SubscribeOnGunEvents(gun);
                guns.Add(gun);
            }

            if (guns.Count > 0)
            {
                SetActiveGun(0);
            }
        }

        public Action<IGun> OnChangeActiveGun { get; set; }
        public Action<FirePhase> OnFirePhaseChanged { get; set; }
        public Action<bool> OnFireStateChanged { get; set; }
        public Action<INetworkGameObject> OnChangeActiveTarget { get; set; }
        public QueuedHashSet<INetworkGameObject> Targets { get; }
        public ComplexBoolValue IsAbleFiringModificator { get; set; }
        public ComplexBoolValue IsAbleSearchTargetModificator { get; set; }

        /// <summary>
        /// The index must be below the gun count. For example, with 2 guns, index 2 logs an error
        /// and keeps the current gun. A valid switch resets the gun's damage modificator to 1 and
        /// notifies listeners.
        /// </summary>
        public void SetActiveGun(byte gunIndex)
        {
            if (guns.Count <= gunIndex)
            {
                Debug.LogError($"Trying to set gun with incorrect id {gunIndex}");
                return;
            }

            activeGunIndex = (int)gunIndex;
            ActiveGun = guns[gunIndex];
            ActiveGun.DamageModificator = 1;

            OnChangeActiveGun?.Invoke(ActiveGun);
        }

        public ComplexBoolValue IsAbleRotationAndFiringModificator { get; }
        public ComplexFloatValue DamageModificator { get; }
        public ComplexBoolValue ReloadingInBackpack { get; }

        /// <summary>
        /// A zero direction means the stick is centred. The current facing is stored instead, so
        /// targeting keeps searching forward rather than along a zero vector.
        /// </summary>
        private void OnJoystickMoveMethod(Vector3 direction)
        {
            if (direction.Equals(Vector3.zero))
            {
                var moveAspect = Owner?.GetActiveAspect<IFaceDirectionAspect>();
                if (moveAspect != null)
                    joystickDirection = moveAspect.FaceDirection;

                return;
            }

            joystickDirection = direction;
        }

        private void OnJoystickDownMethod()
        {
            IsFiring = true;
            OnFireStateChanged?.Invoke(true);
        }

        private void OnJoystickUpMethod()
        {
            IsFiring = false;
            OnFireStateChanged?.Invoke(false);
        }

        public override void Release()
        {
        }

        public List<IGun> Guns => guns;

        /// <summary>
        /// Returns the position of the first gun whose model id matches, or -1 when none does.
        /// </summary>
        public int GetGunIndex(string gunId)
        {
            int i = 0;

            foreach (var gun in guns)
            {
                if (gun.GunModel.GunId.Equals(gunId))
                {
                    return i;
                }

                i++;
            }

            return -1;
        }

        public int GetGunsCount()
        {
            return guns.Count;
        }

        /// <summary>
        /// Returns null for an index at or beyond the gun count.
        /// </summary>
        public IGun GetGunWithIndex(int index)
        {
            if (index < guns.Count)
            {
                return guns[index];
            }

            return null;
        }
    }
}
