/*
 * Tutorial action that resets and/or equips reinforcements through UGUIEquipHandler. A reset
 * empties defaultReinforcement and reinitialises. Equipping then stores the configured list and
 * reinitialises again, so with both flags set the final list is reinforcementsToEquip.
 */
namespace Tutorial.UGUI {
    using ClientSideTutorials.Scripts.Tutorial.Actions;
    using UnityEngine;

    public class UGUITutorialActionReinforcements : TutorialAction {
        public bool equipReinforcements;
        public string[] reinforcementsToEquip;
        public bool resetReinforcement;

        public override void StartAction() {
            if(resetReinforcement) {
                UGUIEquipHandler.KillAllReinforcementsOfLocalPlayer();
                UGUIEquipHandler.Instance.defaultReinforcement = new string[0];
                UGUIEquipHandler.Instance.InitAll();
            }
            if(equipReinforcements) {
                UGUIEquipHandler.Instance.defaultReinforcement = reinforcementsToEquip;
                UGUIEquipHandler.Instance.InitAll();
            }
        }

    }
}
