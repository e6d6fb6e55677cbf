using System;
using System.Collections.Generic;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The tutorials and the mini game: the menu tutorial's objects, the tutorial scenes and the
    /// mini game on the matching screen.
    /// </summary>
    public static partial class Program
    {
        /// <summary>
        /// The code objects of the offline tutorial matches; their step chain, spawn points, way
        /// points and building places are level content and are not written.
        /// </summary>
        private static readonly string[] TutorialRoots =
        {
            "ClientSideTutorials.Scripts.TutorialCameraManager+CameraConstrain",
            "TutorialEventsCtrl+ClientSideTutorials.Scripts.Tutorial.TutorialTargetingController",
            "ClientSideTutorials.Scripts.Tutorial.Elements.TutorialAbilitiesController",
            "ClientSideTutorials.Scripts.Tutorial.Elements.TutorialArrowController",
            "ClientSideTutorials.Scripts.Tutorial.Elements.TutorialMoneysElement",
            "ClientSideTutorials.Scripts.Tutorial.Elements.TutorialWaypointsController",
            "ClientSideTutorials.Scripts.Tutorial.Elements.TutorialTowerBuildingManager",
            "ClientSideTutorials.Scripts.TutorialBuildableAreasController",
            "ClientSideTutorials.Scripts.ETC.MenuExiter",
        };

        /// <summary>
        /// The rules tutorials: the schematic parts' view and the way back to the menu.
        /// </summary>
        private static readonly string[] SchematicTutorialRoots =
        {
            "UI.UGUI.TutorialSchematicCtrl",
            "ClientSideTutorials.Scripts.ETC.MenuExiter",
        };

        /// <summary>
        /// The tutorial scenes are loaded as the match scenes are.
        /// </summary>
        static partial void AddTutorialSceneParts()
        {
            MatchSceneRoots["Tutorial_01v2"] = TutorialRoots;
            MatchSceneRoots["Tutorial_DeathMatch"] = TutorialRoots;
            MatchSceneRoots["tutor_schematic"] = SchematicTutorialRoots;
            MatchSceneRoots["tutor_schematic_CP"] = SchematicTutorialRoots;
        }

        /// <summary>
        /// Sets the serialized fields of the tutorials' objects that the scene file would hold.
        /// </summary>
        static partial void SetTutorialSceneFields(Component component)
        {
            switch (component.GetType().FullName)
            {
                case "MiniGame.MiniGameCreator":
                    var miniGame = Prefab("MiniGame.MiniGameController").gameObject;
                    AddComponent(miniGame, "MiniGame.PlatformsManager");
                    AddComponent(miniGame, "MiniGame.MiniGameUI");
                    SetField(component, "miniGamePrefab", miniGame);
                    break;
                case "MiniGame.MiniGamePlayer":
                    // The player's picture is a blank one.
                    component.GetComponent<UnityEngine.UI.RawImage>().texture = new Texture2D(60, 60);
                    break;
            }
        }
    }
}
