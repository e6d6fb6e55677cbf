/*
 * Tutorial step for the equipment screen. It can clear non-unique ability and common slots, and
 * scroll the equipment selector to its abilities or common section.
 */
using ClientSideTutorials.Scripts.Tutorial.Actions;
using UnityEngine;
using UI.UGUI;

public class TutorialAction_FrontendEquipment : TutorialAction
{
    public bool clearAbility;
    public bool clearCommon;
    public bool scrollToAbilities;
    public bool scrollToCommon;

    /// <summary>
    /// Passed to ClearNotUniqueCommon. Per these headers, true clears all common slots and false
    /// clears only towers and reinforcements.
    /// </summary>
    [Header("[true] - clear all")]
    [Header("[false] - towers + reinf.only")]
    public bool clearAllCommon;

    /// <summary>
    /// Clearing runs before scrolling. The scroll calls go through the SelectEquipment singleton,
    /// so it must exist when this starts.
    /// </summary>
    public override void StartAction()
    {
        if (clearAbility)
            EquipmentSlotsController.ClearNotUniqueAbilities();
        if (clearCommon)
            EquipmentSlotsController.ClearNotUniqueCommon(clearAllCommon);
        if (scrollToAbilities)
            SelectEquipment.instance.ScrollToAbility();
        if (scrollToCommon)
            SelectEquipment.instance.ScrollToCommon();
    }
}
