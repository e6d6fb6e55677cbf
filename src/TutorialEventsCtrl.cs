/*
 * A static registry of named boolean tutorial flags, used by TutorialStep transitions and
 * TutorialAction_TutorialEvents. Awake seeds one false entry for each TutorialGlobalEvents member,
 * keyed by the member's name. SetEvent writes a flag and adds any name it has not seen, so custom
 * strings become flags too. CheckEventStatus reads a flag. In the Tutorial_Menu state, Update
 * recomputes the equipment flags from EquipmentSlotsController every frame, so the slot state
 * overrides any value written to those flags elsewhere.
 */
using UnityEngine;
using System.Collections.Generic;
using Core.Shared.GameLogic.Aspects;

public class TutorialEventsCtrl : MonoBehaviour
{
    /// <summary>
    /// Lookups go by member name, not by numeric value. Renaming a member changes its key, while
    /// renumbering one does not.
    /// </summary>
    public enum TutorialGlobalEvents
    {
        /// <summary>
        /// TutorialAction_TutorialEvents treats this member as "no global event chosen".
        /// </summary>
        GlobalEvent_NaN,
        GlobalEvent_PlayerMoveInput = 100,
        GlobalEvent_PlayerFireInput = 200,
        GlobalEvent_PlayerIsDead = 300,
        GlobalEvent_Ability1_isCoolDown = 400,
        GlobalEvent_CPMiddleIsCaptured_T0 = 499,
        GlobalEvent_CPMiddleIsCaptured = 500,
        GlobalEvent_CPBottomIsCaptured = 501,
        GlobalEvent_CPTopIsCaptured = 502,

        GlobalEvent_CPMiddleIsLocked = 600,
        GlobalEvent_CPBottomIsLocked = 601,
        GlobalEvent_CPTopIsLocked = 602,

        GlobalEvent_BridgeCP_T0_M_Opened = 700,
        GlobalEvent_BridgeCP_T0_R_Opened = 701,
        GlobalEvent_BridgeCP_M_R_Opened = 702,

        GlobalEvent_MatchGamePanelActive = 800,

        GlobalEvent_Armory_NewGunCrafted = 900,
        GlobalEvent_Armory_SourceSelected = 901,

        GlobalEvent_EquipmentAllAbilitySelected = 1000,
        GlobalEvent_EquipmentAllTalentsSelected = 1100,
        GlobalEvent_EquipmentAllCommonSelected = 1200,
        GlobalEvent_EquipmentOneTowerSelected = 1201,
        GlobalEvent_EquipmentOneGeneralWeaponSelected = 1202,
        GlobalEvent_EquipmentTwoReinforcementSelected = 1203,

        GlobalEvent_Player2ndReloading = 1300,
        GlobalEvent_PlayerPickedSword = 1400,

        GlobalEvent_PlayerUsedAbility = 1500,

        GlobalEvent_FirstWaterloss = 1600,

        GlobalEvent_TutorialFinished = 1700,
        GlobalEvent_PlayerHasRageForAbility = 1800,
    }

    protected class EventStatus
    {
        public string eventName;
        public bool active;
        public EventStatus(string eventName, bool active)
        {
            this.eventName = eventName;
            this.active = active;
        }
    }
    /// <summary>
    /// Static and shared by every caller. A later Awake replaces the whole list.
    /// </summary>
    protected static List<EventStatus> events = new List<EventStatus>();

	// Use this for initialization
	void Awake () 
    {
        // A fresh list drops every earlier flag, custom names included.
        events = new List<EventStatus>();
        foreach (var globalEvent in System.Enum.GetValues(typeof(TutorialGlobalEvents)))
        {
            events.Add(new EventStatus(globalEvent.ToString(), false));
        }
	}

    /// <summary>
    /// Entries are kept and only switched to false, so custom names stay registered.
    /// </summary>
    public static void ResetAllToFalse()
    {
        foreach (var currentEvent in events)
        {
            currentEvent.active = false;
        }
    }
	
	// Update is called once per frame
	void Update () 
    {
        UpdateGlobalEvents();
	}

    void UpdateGlobalEvents()
    {
        if (GameState.activeState == GameState.State.Tutorial)
        {
			Debug.LogError("REMOVEDDD");
        }
        if (GameState.activeState == GameState.State.Tutorial_Menu)
        {
            // While no EquipmentSlotsController instance exists, the equipment flags keep their
            // last values.
            if (UI.UGUI.EquipmentSlotsController.instance != null)
            {
                // For example, 2 selected abilities against 3 ability slots gives false; 3 of 3
                // gives true.
                SetEvent(TutorialGlobalEvents.GlobalEvent_EquipmentAllAbilitySelected.ToString(), UI.UGUI.EquipmentSlotsController.instance.GetSelectedAbilities().Length >= UI.UGUI.EquipmentSlotsController.instance.abilitySlots.Count);
                SetEvent(TutorialGlobalEvents.GlobalEvent_EquipmentAllTalentsSelected.ToString(), true);

                // Reinforcements, towers and weapons are summed against the common slot count. For
                // example, 1 + 1 + 1 = 3 against 3 slots gives true.
                SetEvent(TutorialGlobalEvents.GlobalEvent_EquipmentAllCommonSelected.ToString(), UI.UGUI.EquipmentSlotsController.instance.GetSelectedReinforcement().Length + 
                                                                                           UI.UGUI.EquipmentSlotsController.instance.GetSelectedTowers().Length + 
                                                                                           UI.UGUI.EquipmentSlotsController.instance.GetSelectedWeapons().Length >= UI.UGUI.EquipmentSlotsController.instance.commonSlots.Count);
                SetEvent(TutorialGlobalEvents.GlobalEvent_EquipmentOneTowerSelected.ToString(), UI.UGUI.EquipmentSlotsController.instance.GetSelectedTowers().Length >= 1);
                SetEvent(TutorialGlobalEvents.GlobalEvent_EquipmentOneGeneralWeaponSelected.ToString(), UI.UGUI.EquipmentSlotsController.instance.GeneralWeaponsCount() >= 1);
                // True as soon as at least one reinforcement is selected.
                SetEvent(TutorialGlobalEvents.GlobalEvent_EquipmentTwoReinforcementSelected.ToString(), UI.UGUI.EquipmentSlotsController.instance.GetSelectedReinforcement().Length >= 1);
            }
        }
    }
	
	/// <summary>
	/// A null or empty name is logged and ignored. An unknown name is appended with the given
	/// value, and an existing entry is overwritten.
	/// </summary>
	public static void SetEvent(string eventName, bool active)
    {
        if (!string.IsNullOrEmpty(eventName))
        {
            var ev = GetEventStatus(eventName);
            if (ev == null)
            {
                ev = new EventStatus(eventName, active);
                events.Add(ev);
            } 
            else
            {
                ev.active = active;
            }
        } 
        else
        {
            Debug.LogError(">Bad event name: " + eventName);
        }
    }

    /// <summary>
    /// A name that was never registered returns false even when expectedStatus is false. A
    /// condition requiring false on an unset custom flag therefore never passes.
    /// </summary>
    public static bool CheckEventStatus(string eventName, bool expectedStatus)
    {
        var ev = GetEventStatus(eventName);
        return ev != null ? ev.active.Equals(expectedStatus) : false;
    }

    /// <summary>
    /// A linear, case-sensitive search that returns the first entry with a matching name.
    /// </summary>
    protected static EventStatus GetEventStatus(string eventName)
    {
        var count = events.Count;
        for (int i = 0; i < count; ++i)
        {
            if (events[i].eventName.Equals(eventName))
                return events[i];
        }
        return null;
    }
}
