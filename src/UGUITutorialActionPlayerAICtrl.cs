/*
 * Holds Inspector-edited instructions for tutorial AI units, grouped into lists for destroying,
 * disabling, creating, arming, configuring and controlling them, with units named by string
 * tokens. The nested serializable structs define the fields of each list entry. The units table
 * and idCounter are static, so every instance of this action shares them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ClientSideTutorials.Scripts.Tutorial.Actions;
using Shared.Models;
using Shared;
using UnityEngine;

public class UGUITutorialActionPlayerAICtrl : TutorialAction 
{
    public List<string> destroyAITokens = new List<string>();
    public List<string> disableAITokens = new List<string>();
    public List<CreateAIAction> crateActions = new List<CreateAIAction>();
    public List<AddGunAction> addGuns = new List<AddGunAction>();
    public List<SetOptionAction> options = new List<SetOptionAction>();
    public List<ControllAction> controlls = new List<ControllAction>();

    public override void StartAction()
    {
        Debug.LogError("REMOVED");
    }
    /// <summary>
    /// Shared across all instances of this action for as long as the class stays loaded.
    /// </summary>
    protected static Hashtable units = new Hashtable();
    protected static int idCounter = 900;
    /// <summary>
    /// The nested structs are [Serializable], which lets Unity show the public lists as editable
    /// entries in the Inspector.
    /// </summary>
    [Serializable]
    public struct AddGunAction
    {
        public string aiToken;
        public GunItemData gun;
        public bool select;
    }
    [Serializable]
    public struct ControllAction
    {
        public string aiToken;
        public bool enableFiring;
        public bool moveToPos;
        public bool teleportToPos;
        public Transform pos;
        public bool holdCurrentPosition;
        public bool clearAllFx;
        public bool addFx;
        public GameObject fxPrefab;
    }
    /// <summary>
    /// clothes is an array of strings, and position refers to a scene Transform rather than a
    /// copied coordinate.
    /// </summary>
    [Serializable]
    public struct CreateAIAction
    {
        public string token;
        public string name;
        public int team;
        public Transform position;
        public bool manualMode;
        public string[] clothes;
    }
    /// <summary>
    /// Several settings come as a flag plus a value, such as setDamageModifer with damageModifer
    /// and setManualMode with manualMode. Rage and health bars use enable/disable pairs.
    /// </summary>
    [Serializable]
    public struct SetOptionAction
    {
        public string aiToken;
        public bool autofiring;
        public bool canCast;
        public bool canBuildTowers;
        public bool immortal;
        public bool setDamageModifer;
        public float damageModifer;
        public bool moveOnNet;
        public string netName;
        public bool resetMovingOnNet;
        public bool setManualMode;
        public bool manualMode;
        public bool lookToPlayer;
        public bool enableRageBar;
        public bool disableRageBar;
        public bool enableHealthBar;
        public bool disableHealthBar;
        public bool setAbilities;
        public string[] abilities;
    }
}
