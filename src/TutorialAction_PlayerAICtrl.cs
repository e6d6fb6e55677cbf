/*
 * Tutorial step holding inspector lists of AI player actions: tokens to destroy or disable, units
 * to create, guns to add, options to set and control commands. Starting it only logs an error
 * through Core.Debug.
 */
using System.Collections;
using System.Collections.Generic;
using ClientSideTutorials.Scripts.Tutorial.Actions;
using Shared.Models;
using UI.UGUI;
using UnityEngine;

public class TutorialAction_PlayerAICtrl : TutorialAction 
{
    /// <summary>
    /// Creation data for one AI unit: a token, a name, a team number, a spawn transform and a
    /// manual mode flag.
    /// </summary>
    [System.Serializable]
    public struct CreateAIAction
    {
        public string token;
        public string name;
        public int team;
        public Transform position;
        public bool manualMode;
    }

    /// <summary>
    /// Option settings for a unit selected by aiToken. Several values come with a set* or
    /// enable/disable flag beside them.
    /// </summary>
    [System.Serializable]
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

    /// <summary>
    /// One gun model for the unit selected by aiToken, plus a select flag.
    /// </summary>
    [System.Serializable]
    public struct AddGunAction
    {
        public string aiToken;
        public InGameGunModel gun;
        public bool select;
    }

    /// <summary>
    /// Control commands for the unit selected by aiToken: firing, moving or teleporting to a
    /// transform, holding position, and clearing or adding effects from a prefab.
    /// </summary>
    [System.Serializable]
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
	/// Static, so it is shared across all instances. It is a non-generic Hashtable, so values read
	/// from it need casts.
	/// </summary>
	protected static Hashtable units = new Hashtable();
	/// <summary>
	/// Static counter starting at 900 and shared by every instance.
	/// </summary>
	protected static int idCounter = 900;

    public List<string> destroyAITokens = new List<string>();
    public List<string> disableAITokens = new List<string>();
    public List<CreateAIAction> crateActions = new List<CreateAIAction>();
    public List<AddGunAction> addGuns = new List<AddGunAction>();
    public List<SetOptionAction> options = new List<SetOptionAction>();
    public List<ControllAction> controlls = new List<ControllAction>();

    public override void StartAction()
    {
		Core.Debug.LogError("REMOVED");
    }
}
