/*
 * Creates named tutorial description labels when its step starts, one for each entry in create. An
 * entry with trackPlayer set attaches its label to the player. Otherwise, an entry with
 * trackWorldPos set places its label at a world position.
 */
using UnityEngine;
using ClientSideTutorials.Scripts.Tutorial.Actions;

public partial class TutorialAction_TutorialDescriptions : TutorialAction
{
    [System.Serializable]
    public partial class CreateDescription {
        public string name;
        public string text;
        public bool trackPlayer;
        /// <summary>
        /// Defaults to true, so a new entry places its label at a world position unless trackPlayer
        /// is set. An entry with both flags false creates nothing.
        /// </summary>
        public bool trackWorldPos = true;
        public Transform worldPoint;
        public Vector3 worldPos;
        public Vector3 pixelOffcet;
        public UITutorialDescription.Orientation orientation;
    }


    public CreateDescription[] create;
    public override void StartAction()
    {
        foreach (var action in create)
        {
            if (action.trackPlayer)
            {
                UI.UGUI.NGUITutorialCtrl.CreatTutorialDescriptionOnPlayer(action.name, action.text, action.pixelOffcet, action.orientation);
            }
            else if (action.trackWorldPos)
            {
                // A worldPoint reference takes precedence over the fixed worldPos. Its position is
                // read once, when the action starts, and passed as a Vector3.
                UI.UGUI.NGUITutorialCtrl.CreatTutorialDescriptionWorldPos(action.name, action.text, action.pixelOffcet, action.orientation, 
                                                                          action.worldPoint != null ?  action.worldPoint.position : action.worldPos);
            }
        }
    }
}
