/*
 * Tutorial step that switches player controls and HUD bars on or off from inspector flags.
 * StartAction goes through fixed enable/disable pairs in order: movement, firing, auto firing,
 * rage bar and health bar. For each pair it calls a matching setter with true or false.
 * ConfigureWeaponSettings uses the same pattern for auto reloading, reloading and weapon
 * switching. Each setter receives only the chosen boolean and reads no other state.
 */
using System.Collections.Generic;
using ClientSideTutorials.Scripts.Tutorial.Actions;
using UI.UGUI;
using UnityEngine;

public class TutoriAction_PlayerControlls : TutorialAction
{
    /// <summary>
    /// Each enable flag is checked before its disable partner, so setting both acts as enable.
    /// Setting neither leaves that control untouched.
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

    /// <summary>
    /// Both lists start empty, so code reading them never sees null even before serialized data is
    /// applied.
    /// </summary>
    public List<string> abilitiesToSet = new List<string>();
    public List<string> weaponsToSet = new List<string>();

    public bool teleportTo;
    public Transform teleportPos;


    public bool setImmortal;
    public bool immortal;

    public override void StartAction()
    {
        if (enableMovment)
            EnableMovement(true);
        else if (disableMovment)
            EnableMovement(false);

        if (enableFiring)
            EnableFiring(true);
        else if (disableFiring)
            EnableFiring(false);

        if (enableAutoFiring)
            EnableAutoFiring(true);
        else if (disableAutoFiring)
            EnableAutoFiring(false);

        if (enableRageBar)
            EnableRageBar(true);
        else if (disableRageBar)
            EnableRageBar(false);



        if (enableHealthBar)
            EnableHealthBar(true);
        else if (disableHealthBar)
            EnableHealthBar(false);
    }

    /// <summary>
    /// Same enable-before-disable precedence as StartAction, applied to the three weapon handling
    /// pairs.
    /// </summary>
    private void ConfigureWeaponSettings()
    {
        if (enableAutoReloadingWeapon)
            EnableAutoReloading(true);
        else if (disableAutoReloadingWeapon)
            EnableAutoReloading(false);

        if (enableReloadingWeapon)
            EnableReloading(true);
        else if (disableReloadingWeapon)
            EnableReloading(false);

        if (enableWeaponSwitch)
            EnableWeaponSwitch(true);
        else if (disableWeaponSwitch)
            EnableWeaponSwitch(false);
    }
    private void SetAbility()
    {
    }

    void EnableMovement(bool enable)
    {
    }

    void EnableFiring(bool enable)
    {
    }

    void EnableAutoFiring(bool enable)
    {
    }

    void EnableRageBar(bool enable)
    {
		Debug.LogError("Need implementation!");
    }

    void EnableHealthBar(bool enable)
    {
		Debug.LogError("Need implementation!");
    }

    void EnableAutoReloading(bool enable)
    {
    }
    void EnableReloading(bool enable)
    {
    }
    void EnableWeaponSwitch(bool enable)
    {
    }
}
