/*
 * Tutorial action that, when started, applies paired enable and disable switches for movement,
 * firing, auto-firing, the rage and health bars, and weapon reloading and switching. Within each
 * pair the enable flag is checked first and wins if both are set; if neither is set, that setting
 * is left unchanged. The weapon pairs are handled in ConfigureWeaponSettings. Abilities go through
 * UGUIEquipHandler.Instance. The unlimited-rage flag is written to TutorialSystemCtrl on every
 * run.
 */
namespace Tutorial.UGUI
{
    using System.Collections.Generic;
    using Assets.Scripts.UI.Abilities;
    using Assets.Scripts.UI.Weapons;
    using ClientSideTutorials.Scripts.Tutorial.Actions;
    using UnityEngine;

    public class UGUITutorialActionPlayerControlls : TutorialAction
    {
        /// <summary>
        /// Each enable/disable pair has three outcomes: enable, disable, or no change when both are
        /// false.
        /// </summary>
        public bool enableMovment;
        public bool disableMovment;

        public bool enableFiring;
        public bool disableFiring;

        public bool enableAutoFiring;
        public bool disableAutoFiring;

        public bool enableRageBar;
        public bool disableRageBar;

        public bool unlimitRage;

        public bool enableHealthBar;
        public bool disableHealthBar;

        public bool enableAutoReloadingWeapon;
        public bool disableAutoReloadingWeapon;

        public bool enableReloadingWeapon;
        public bool disableReloadingWeapon;

        public bool enableWeaponSwitch;
        public bool disableWeaponSwitch;

        public bool forceRespawn;

        public bool restoreHealth;

        public bool setRage;
        public float rageCount;

        public bool setAbilities;
        public List<string> abilitiesToSet = new List<string>();
        public List<string> weaponsToSet = new List<string>();

        public bool teleportTo;
        public Transform teleportPos;

        public bool setImmortal;
        public bool immortal;

        public override void StartAction()
        {
            if (enableMovment)
            {
                EnableMovement(true);
            }
            else if (disableMovment)
            {
                EnableMovement(false);
            }

            if (enableFiring)
            {
                EnableFiring(true);
            }
            else if (disableFiring)
            {
                EnableFiring(false);
            }

            if (enableAutoFiring)
            {
                EnableAutoFiring(true);
            }
            else if (disableAutoFiring)
            {
                EnableAutoFiring(false);
            }

            if (enableRageBar)
            {
                EnableRageBar(true);
            }
            else if (disableRageBar)
            {
                EnableRageBar(false);
            }

            if (enableHealthBar)
            {
                EnableHealthBar(true);
            }
            else if (disableHealthBar)
            {
                EnableHealthBar(false);
            }

            // Only setAbilities gates this call. An empty abilitiesToSet still gets passed on when
            // the flag is on.
            if (setAbilities)
            {
                SetAbility();
            }

            ConfigureWeaponSettings();

            // This is assigned unconditionally, so an action whose unlimitRage is false also turns
            // unlimited rage off.
            TutorialSystemCtrl.playerUnlimitRage = unlimitRage;
        }

        private void ConfigureWeaponSettings()
        {
            if (enableAutoReloadingWeapon)
            {
                EnableAutoReloading(true);
            }
            else if (disableAutoReloadingWeapon)
            {
                EnableAutoReloading(false);
            }

            if (enableReloadingWeapon)
            {
                EnableReloading(true);
            }
            else if (disableReloadingWeapon)
            {
                EnableReloading(false);
            }

            if (enableWeaponSwitch)
            {
                EnableWeaponSwitch(true);
            }
            else if (disableWeaponSwitch)
            {
                EnableWeaponSwitch(false);
            }
        }

        private void SetAbility()
        {
            // Depends on UGUIEquipHandler having run Awake; otherwise Instance is null. The list
            // is copied into a new array before being passed.
            UGUIEquipHandler.Instance.UpdateTutorialAbilities(this.abilitiesToSet.ToArray());
        }

        private void EnableMovement(bool enable)
        {
        }

        private void EnableFiring(bool enable)
        {
        }

        private void EnableAutoFiring(bool enable)
        {
        }

        private void EnableRageBar(bool enable)
        {
        }

        private void EnableHealthBar(bool enable)
        {
        }

        private void EnableAutoReloading(bool enable)
        {
        }

        private void EnableReloading(bool enable)
        {
        }

        private void EnableWeaponSwitch(bool enable)
        {
            UGUIEquipHandler.Instance.SetSwitchLineState(enable);
        }
    }
}
