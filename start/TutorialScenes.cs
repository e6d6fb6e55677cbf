using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    /// <summary>
    /// The tutorials and the mini game: the menu tutorial's objects, the tutorial scenes and the
    /// mini game on the matching screen.
    /// </summary>
    public static partial class Program
    {
        /// <summary>
        /// The code objects of the offline tutorial matches and their HUD (the move and attack
        /// sticks, the tower and reinforcement buttons, the ammo label, the tower ghosts, the teacher
        /// and the objectives); their step chain, spawn points, way points and building places are
        /// level content and are not written.
        /// </summary>
        private static string[] TutorialRoots => new[]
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
            "Core.UI.SlotsElements.SlotJoystickElement",
            "Core.UI.SlotsElements.SlotJoystickElement",
            "ClientSideTutorials.Scripts.Skills.BuyTowerButtonBehaviour",
            "ClientSideTutorials.Scripts.Skills.BuyReinforcementBehaviour",
            "Assets.Scripts.UI.Weapons.AmmoLabel",
            "RensaNor.TowersGhostHelper",
            "Tutorial.UGUI.UGUITutorialCtrl",
        };

        /// <summary>
        /// The rules tutorials: the schematic parts' view and the way back to the menu.
        /// </summary>
        private static string[] SchematicTutorialRoots => new[]
        {
            "UI.UGUI.TutorialSchematicCtrl",
            "ClientSideTutorials.Scripts.ETC.MenuExiter",
        };

        /// <summary>
        /// Sets the serialized fields of the tutorials' objects that the scene file would hold.
        /// </summary>
        static partial void SetTutorialSceneFields(Component component)
        {
            switch (component.GetType().FullName)
            {
                case "MiniGame.MiniGameCreator":
                    // The game's field, 600 wide, which the platforms cross at 200 a second, 20 faster at every
                    // tenth point; its buttons play, jump and play again.
                    var miniGame = Prefab("MiniGame.MiniGameController");
                    ((RectTransform)miniGame.transform).sizeDelta = new Vector2(600f, 200f);
                    SetField(miniGame, "accelerationChangeWithScores", 10);
                    AddComponent(miniGame.gameObject, "MiniGame.PlatformsManager");
                    var platforms = miniGame.gameObject.GetComponent(Game.GetType("MiniGame.PlatformsManager"));
                    SetField(platforms, "platformStartSpeed", 200f);
                    SetField(platforms, "platformAcceleration", 20f);
                    AddComponent(miniGame.gameObject, "MiniGame.MiniGameUI");
                    var miniGameUI = miniGame.gameObject.GetComponent(Game.GetType("MiniGame.MiniGameUI"));
                    ButtonListener.Add((GameObject)GetField(miniGameUI, "playButton"), miniGame, "StartGame");
                    ButtonListener.Add((GameObject)GetField(miniGameUI, "resetButton"), miniGame, "ResetGame");
                    ButtonListener.Add((GameObject)GetField(miniGameUI, "jumpButton"), (Component)GetField(platforms, "player"), "Jump");
                    SetField(component, "miniGamePrefab", miniGame.gameObject);
                    break;
                case "MiniGame.MiniGamePlayer":
                    // The player's picture is a blank one; it stands on the left of the field and jumps for
                    // two thirds of a second.
                    component.GetComponent<RawImage>().texture = new Texture2D(60, 60);
                    component.transform.localPosition = new Vector3(-450f, 0f, 0f);
                    SetField(component, "gravity", 1f);
                    SetField(component, "gravityChangeSpeed", 3f);
                    SetField(component, "jumpSpeed", 6f);
                    break;
                case "Core.UI.SlotsElements.SlotJoystickElement":
                    // The tutorial HUD's two sticks, roots of its scenes: the first moves, the second (the one last
                    // made of the class) attacks.
                    if (component.transform.parent == null)
                    {
                        component.name = SceneObjects[component.GetType().FullName] == component ? "AttackJoystick" : "MovementJoystick";
                        SetField(component, "joystickType", Enum.Parse(Game.GetType("Core.UI.SlotsElements.JoysticksType"), component.name));
                    }
                    break;
                case "ClientSideTutorials.Scripts.Skills.BuyTowerButtonBehaviour":
                    // A mark for each tower place, grey while free, white once bought.
                    SetField(component, "towersImages", Marks(component, 3));
                    SetField(component, "towersColors", new[] { Color.gray, Color.white });
                    break;
                case "ClientSideTutorials.Scripts.Skills.BuyReinforcementBehaviour":
                    // A button that buys a reinforcement, with a mark for each one bought; each press raises the
                    // event that the level's chain waits on, named as the purchase's skill.
                    component.gameObject.AddComponent<Button>().onClick.AddListener(Listener(component, "BuyReinforcement"));
                    SetField(component, "SuccessEventName", Core.GlobalConstants.CastSkillConstants.BuyReinforcementSkillId);
                    SetField(component, "reinforcementsImages", Marks(component, 3));
                    SetField(component, "reinforcementsColors", new[] { Color.gray, Color.white });
                    break;
                case "Tutorial.UGUI.UGUITutorialCtrl":
                    // An objective's row holds its handler.
                    SetField(component, "objetivePrefab", Prefab("Tutorial.UGUI.UGUIObjectiveHandler").gameObject);
                    break;
                case "ClientSideTutorials.Scripts.Tutorial.Elements.TutorialTowerBuildingManager":
                    // The tower buttons shown over a pressed building place, hidden until then.
                    SetField(component, "towersImage", AddChild(component, "Assets.Scripts.UI.Healthbars.UIAttachedElement", false));
                    break;
                case "ClientSideTutorials.Scripts.Tutorial.Elements.TutorialMoneysElement":
                    component.GetComponent<Text>().text = "999";
                    break;
                case "Tutorial.DynamicTutorial.DynamicTutorialsController":
                    // A teacher for each type: its figure with the speech cloud and the OK button, hidden until a
                    // step shows them.
                    var teacherTypes = Enum.GetValues(Game.GetType("Tutorial.DynamicTutorial.TeacherType"));
                    var teachers = Array.CreateInstance(Game.GetType("Tutorial.DynamicTutorial.UITeacher"), teacherTypes.Length);
                    for (var i = 0; i < teacherTypes.Length; i++)
                    {
                        var teacher = Activator.CreateInstance(teachers.GetType().GetElementType());
                        var figure = Child(component.transform, teacherTypes.GetValue(i).ToString());
                        SetField(teacher, "Name", figure.name);
                        SetField(teacher, "TeacherType", teacherTypes.GetValue(i));
                        SetField(teacher, "TeacherObject", figure);
                        SetField(teacher, "TeacherCloudText", Child(figure.transform, "TeacherCloudText").AddComponent<Text>());
                        var okButton = Child(figure.transform, "TeacherOkButton");
                        SetField(teacher, "TeacherOkButton", okButton.AddComponent<Button>());
                        okButton.SetActive(false);
                        figure.SetActive(false);
                        teachers.SetValue(teacher, i);
                    }
                    SetField(component, "teachers", teachers);
                    break;
                case "UI.UGUI.TutorialSchematicCtrl":
                    // The scene's camera, and the finish button (shown by the last part) that starts the
                    // mode which the rules taught.
                    var camera = new GameObject("Main Camera");
                    camera.tag = "MainCamera";
                    camera.AddComponent<Camera>();
                    var finishButton = Child(component.transform, "finishButton");
                    var onFinish = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "tutor_schematic" ? "OnStartWDClick" : "OnStartCPClick";
                    finishButton.AddComponent<Button>().onClick.AddListener(Listener(component, onFinish));
                    finishButton.SetActive(false);
                    SetField(component, "finishButton", finishButton);
                    // The parts' scroll view, whose content is where the level's parts stand.
                    var snapper = AddChild(component, "UI.UGUI.DragSnapper");
                    snapper.GetComponent<ScrollRect>().content = (RectTransform)Child(snapper.transform, "Content").transform;
                    SetField(component, "dragSnapper", snapper);
                    break;
            }
        }

        /// <summary>
        /// Blank images, children of a button, that mark its count.
        /// </summary>
        private static Image[] Marks(Component owner, int count)
        {
            var marks = new Image[count];
            for (var i = 0; i < count; i++)
            {
                marks[i] = Child(owner.transform, "Mark" + i).AddComponent<Image>();
            }
            return marks;
        }
    }
}
