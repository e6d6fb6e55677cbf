/*
 * Drives the local player's HUD, one aspect per user object. The static ActiveUIAspect lets only
 * one instance at a time, the one whose owner belongs to the local user, be subscribed to the
 * respawn aspect's unit-created, unit-destroyed and respawn events. When that player unit exists,
 * the camera follows it and the equipment and ability UI are rebuilt. When it is gone, the camera
 * target is cleared and the ability buttons show only consumables, while the respawn state toggles
 * the respawn timer and character-switch windows. Separately, every instance hooks its own "All"
 * handlers so player-state entries are created on respawn and released on unit creation or
 * release.
 */
using System;
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Progress;
using Assets.Scripts.UI.Towers;
using Assets.Scripts.UI.UGUI.HUD;
using Core.Shared.CombineValue;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Aspects.Visual;
using Core.Shared.GameLogic.GameObjects;
using JetBrains.Annotations;
using Tutorial.UGUI;
using UnityEngine;

namespace Core.GameLogic.Aspects
{
    public class UserUIAspect : BaseAspect, IUserUIAspect
    {
        /// <summary>
        /// Shared by all instances; activating one instance first deactivates whichever was active
        /// before.
        /// </summary>
        protected static UserUIAspect ActiveUIAspect;

        /// <summary>
        /// Starts false; AllAspectsStarted initializes it from the config's silence data and the
        /// owner's user id, and Release releases it.
        /// </summary>
        public CombineBoolValue SilenceModificator { get; set; } = new CombineBoolValue(false);

        private UserUIAspectConfig Config => GetConfig<UserUIAspectConfig>();

        /// <summary>
        /// Raised after the HUD's equipment or ability buttons are rebuilt or cleared.
        /// </summary>
        public Action OnUIChanged { get; set; }

        // ==================

        public override void AllAspectsStarted()
        {
            // Subscribing and then calling the handler with the current value covers both the
            // present ownership and later changes.
            Owner.OnChangeBelongToUser += OnChangeBelongToUser;
            OnChangeBelongToUser(Owner.BelongsToUser);
            SilenceModificator.InitializeValue(Config.SilenceData, Owner.UserId);
            
            ActivateUiAll();
        }

        public override void Release()
        {
            Owner.OnChangeBelongToUser -= OnChangeBelongToUser;
            SilenceModificator.Release();
            // Returns at once unless this instance is the active one.
            DeactivateUiAspect();
            
            DeactivateUiAll();
        }

        /// <summary>
        /// Rebuilds only while the owner belongs to the local user; otherwise does nothing.
        /// </summary>
        public void ForceUpdateEquipUi()
        {
            if (Owner.BelongsToUser)
                RecreateUI();
        }

        // ==================

        private void OnChangeBelongToUser(bool newBelong)
        {
            if (newBelong)
                ActivateUiAspect();
            else
                DeactivateUiAspect();
        }

        private void ActivateUiAspect()
        {
            // Activating the already active instance is a no-op, which prevents duplicate event
            // subscriptions.
            if(ActiveUIAspect == this)
                return;

            // The previous instance unhooks its handlers and clears the HUD before this one takes
            // over.
            if (ActiveUIAspect != null)
                ActiveUIAspect.DeactivateUiAspect();

            var unitRespawnAspect = Owner.GetActiveAspect<IUnitRespawnControlAspect>();
            var dependentUnit = unitRespawnAspect.GetDependentObject(UserUnitRespawnType.Player);

            // Each handler is subscribed and then run once for the current state: with a player
            // unit present the HUD is built, otherwise it is cleared.
            unitRespawnAspect.OnUnitCreated += OnUnitCreated;
            if (dependentUnit != null)
                OnUnitCreated();

            unitRespawnAspect.OnUnitDestroyed += OnUnitDestroyed;
            if (dependentUnit == null)
                OnUnitDestroyed();

            unitRespawnAspect.OnChangeRespawn += OnChangeRespawn;
            OnChangeRespawn(unitRespawnAspect.IsRespawning);

            ActiveUIAspect = this;
            // The minimap is set up for the owner's team, or Team.Neutral when no team aspect is
            // active.
            var teamAspect = Owner.GetActiveAspect<ITeamAspect>();
            var team = teamAspect?.Team ?? Team.Neutral;
            UIController.Instance.MiniMapController.InitMinimapForViewer(team);
        }

        private void DeactivateUiAspect()
        {
            if(ActiveUIAspect != this)
                return;

            var unitRespawnAspect = Owner.GetActiveAspect<IUnitRespawnControlAspect>();
            unitRespawnAspect.OnUnitCreated -= OnUnitCreated;
            unitRespawnAspect.OnUnitDestroyed -= OnUnitDestroyed;
            unitRespawnAspect.OnChangeRespawn -= OnChangeRespawn;

            // Clears the camera target and HUD as if the unit were destroyed, so no player UI
            // remains from this owner.
            OnUnitDestroyed();

            ActiveUIAspect = null;
        }

        /// <summary>
        /// Runs for every instance regardless of ownership. The initial calls release any existing
        /// player-state entry for this user, then create one if a respawn is in progress.
        /// </summary>
        private void ActivateUiAll()
        {
            var unitRespawnAspect = Owner.GetActiveAspect<IUnitRespawnControlAspect>();
            if (unitRespawnAspect != null)
                unitRespawnAspect.OnUnitCreated += OnUnitCreatedAll;

            if (unitRespawnAspect != null)
                unitRespawnAspect.OnChangeRespawn += OnChangeRespawnAll;

            if (unitRespawnAspect != null)
                OnUnitCreatedAll();
            if (unitRespawnAspect != null)
                OnChangeRespawnAll(unitRespawnAspect.IsRespawning);
        }

        private void DeactivateUiAll()
        {
            var unitRespawnAspect = Owner.GetActiveAspect<IUnitRespawnControlAspect>();
            if (unitRespawnAspect != null)
            {
                unitRespawnAspect.OnUnitCreated -= OnUnitCreatedAll;
                unitRespawnAspect.OnChangeRespawn -= OnChangeRespawnAll;
            }

            // Releases this user's player-state entry even when no respawn aspect is active.
            OnUnitCreatedAll();
        }

        // ==================

        private void OnUnitCreated()
        {
            // Unit creation is ignored once ownership has moved away from the local user.
            if (Owner.BelongsToUser)
            {
                var playerObject = Owner.GetActiveAspect<IUnitRespawnControlAspect>()
                    .GetDependentObject(UserUnitRespawnType.Player);

                CameraVisualAspect.SetTargetTransform(playerObject.transform);
                RecreateUI();
            }
        }

        private void OnUnitDestroyed()
        {
            CameraVisualAspect.SetTargetTransform(null);

            var userObject = Owner.GetUserObject();

            // equipmentAspect is null when the user object or its equipment aspect is missing. The
            // buttons are then rebuilt with no unit and only the consumables.
            var equipmentAspect = userObject?.GetActiveAspect<IEquipmentAspect>();
            UGUIEquipHandler.Instance.UIAbilityController.RecreateAbilityButtons(Owner.GetUserObject(), null, null,
                equipmentAspect?.GetConsumables());

            OnUIChanged?.Invoke();
        }

        private void OnChangeRespawn(bool value)
        {
            // Only the client with network authority over this object shows the respawn windows.
            if (!Owner.gameObject.GetComponent<UnityEngine.Networking.NetworkIdentity>().hasAuthority)
                return;

            var respawnAspect = Owner.GetActiveAspect<IUnitRespawnControlAspect>();
            if (value)
            {
                RespawnTimeVisualControl.Activate(respawnAspect);

                // After 2.5 seconds the switch-character control is shown, but only if the respawn
                // is still in progress then.
                SharedSingletons.CoroutinesController.StartSimpleTimeOffsetCoroutine(() =>
                {
                    if (respawnAspect != null && respawnAspect.IsRespawning)
                        SwitchCharacterVisualControl.Activate();
                }, 2.5f);

                // When the review window does not activate, the switch block is also tried, with
                // false, after the same delay and under the same respawn check.
                if (!ReviewCharacterByConsumableWindow.Activate())
                {
                    SharedSingletons.CoroutinesController.StartSimpleTimeOffsetCoroutine(() =>
                    {
                        if (respawnAspect != null && respawnAspect.IsRespawning)
                            SwitchCharacterVisualControl.TryShowSwitchBlock(false);
                    }, 2.5f);
                }
            }
            else
            {
                // Leaving respawn closes all three windows.
                RespawnTimeVisualControl.Deactivate();
                SwitchCharacterVisualControl.Deactivate();
                ReviewCharacterByConsumableWindow.Deactivate();
            }
        }

        private void RecreateUI()
        {
            var playerObject = Owner.GetActiveAspect<IUnitRespawnControlAspect>()
                .GetDependentObject(UserUnitRespawnType.Player);

            UGUIEquipHandler.Instance.EquipmentController.ReinitEquipment(playerObject);
            UGUIEquipHandler.Instance.UIAbilityController.RecreateAbilityButtons(playerObject);

            OnUIChanged?.Invoke();
        }

        // ------------------------------

        private void OnChangeRespawnAll(bool value)
        {
            // Only entering respawn creates an entry; OnUnitCreatedAll releases it again.
            if (value)
            {
                var respawnAspect = Owner.GetActiveAspect<IUnitRespawnControlAspect>();
                UIPlayerStateInformations.Instance.CreatePlayerStateInformation(respawnAspect);
            }
        }

        private void OnUnitCreatedAll()
        {
            // Does nothing when the player-state information singleton does not exist.
            if (UIPlayerStateInformations.Instance == null)
                return;
            UIPlayerStateInformations.Instance.ReleasePlayerInformation(Owner.UserId);
        }
    }
}
