using System.Reflection;
using PlayFab;
using PlayFab.ClientModels;
using SolleTia.BackEnd;
using Tutorial.DynamicTutorial;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Tutorials
{
    /// <summary>
    /// F2: the dynamic tutorials (DynamicTutorialsController, DynamicTutorial and its teacher steps): raised, advanced,
    /// finished, and their state kept in PlayerPrefs and in the back end's user data.
    /// </summary>
    public class DynamicTutorialTests
    {
        private sealed class Scene
        {
            public GameObject Root;
            public DynamicTutorialsController Controller;
            public DynamicTutorial Tutorial;
            public GameObject Teacher;
            public Text CloudText;
        }

        private static DynamicTutorialStep TeacherStep(Transform parent, DynamicTutorialStepType id, string text)
        {
            var step = new GameObject(id.ToString()).AddComponent<ShowTeacherWithTextDynamicTutorialStep>();
            step.transform.parent = parent;
            TestWorld.Set(step, "stepId", id);
            TestWorld.Set(step, "localization", text);
            return step;
        }

        private static DynamicTutorial NewTutorial(Transform parent)
        {
            var tutorial = new GameObject("WorkshopTutorial").AddComponent<DynamicTutorial>();
            tutorial.transform.parent = parent;
            TestWorld.Set(tutorial, "tutorialType", DynamicTutorialType.OpenFirstChestTutorial);
            TestWorld.Set(tutorial, "steps", new[]
            {
                TeacherStep(tutorial.transform, DynamicTutorialStepType.SelectWorkshopButton, "tutor_workshop"),
                TeacherStep(tutorial.transform, DynamicTutorialStepType.SetWorkshopItem, "tutor_item"),
            });
            return tutorial;
        }

        private static Scene Build()
        {
            PlayFabClientAPI.LoginWithAndroidDeviceID(
                new LoginWithAndroidDeviceIDRequest { AndroidDeviceId = "dynamic-tutorial-tests", CreateAccount = true },
                result => { }, error => { });
            new GameObject("PlayFabBasicLoader").AddComponent<PlayFabBasicLoader>();

            var scene = new Scene { Root = new GameObject("DynamicTutorials") };
            scene.Root.SetActive(false);
            scene.Teacher = new GameObject("Teacher");
            scene.Teacher.SetActive(false);
            scene.CloudText = new GameObject("Cloud").AddComponent<Text>();
            scene.Tutorial = NewTutorial(scene.Root.transform);
            scene.Controller = scene.Root.AddComponent<DynamicTutorialsController>();
            TestWorld.Set(scene.Controller, "tutorials", new System.Collections.Generic.List<DynamicTutorial> { scene.Tutorial });
            TestWorld.Set(scene.Controller, "teachers", new[]
            {
                new UITeacher { Name = "Colonel", TeacherObject = scene.Teacher, TeacherCloudText = scene.CloudText },
            });
            scene.Root.SetActive(true);
            FrameLoop.RunFrame();
            return scene;
        }

        [Fact]
        public void DynamicTutorialRaisesAdvancesFinishesAndStaysFinishedWhenLoadedAgain()
        {
            TestWorld.Reset();
            var scene = Build();
            try
            {
                scene.Controller.RaiseSuitableTutorial();
                Assert.True(scene.Teacher.activeSelf);
                Assert.Equal("tutor_workshop", scene.CloudText.text);

                scene.Controller.RaiseSpecificTutorialStep(DynamicTutorialType.OpenFirstChestTutorial,
                    DynamicTutorialStepType.SetWorkshopItem);
                Assert.Equal("tutor_item", scene.CloudText.text);
                Assert.Equal(DynamicTutorialStepType.SetWorkshopItem.ToString(), scene.Tutorial.StateInfo.currentStepId);

                scene.Controller.FinishTutorial(DynamicTutorialType.OpenFirstChestTutorial);
                FrameLoop.RunFrame();
                Assert.False(scene.Teacher.activeSelf);

                // Saved locally: a fresh copy of the tutorial loads as completed from PlayerPrefs.
                var fromPrefs = NewTutorial(scene.Root.transform);
                scene.Controller.AddDynamicTutorial(fromPrefs);
                Assert.True(fromPrefs.StateInfo.isCompleted);

                // Saved to the back end: with PlayerPrefs gone, the user data alone still says completed.
                PlayerPrefs.DeleteAll();
                var fromCloud = NewTutorial(scene.Root.transform);
                scene.Controller.AddDynamicTutorial(fromCloud);
                FrameLoop.Run(10);
                Assert.True(fromCloud.StateInfo.isCompleted);
                Assert.False(fromCloud.IsAbleRaiseFirstStep);
                scene.Controller.RaiseSuitableTutorial();
                Assert.False(scene.Teacher.activeSelf);
            }
            finally
            {
                Object.DestroyImmediate(scene.Root);
            }
        }

        [Fact]
        public void AskingForAnEarlierStepNeverMovesTheSavedStepBack()
        {
            TestWorld.Reset();
            var scene = Build();
            try
            {
                scene.Controller.RaiseSpecificTutorialStep(DynamicTutorialType.OpenFirstChestTutorial,
                    DynamicTutorialStepType.SetWorkshopItem);
                scene.Controller.StopAllTutorials();
                scene.Controller.RaiseSpecificTutorialStep(DynamicTutorialType.OpenFirstChestTutorial,
                    DynamicTutorialStepType.SelectWorkshopButton);

                var reloaded = NewTutorial(scene.Root.transform);
                scene.Controller.AddDynamicTutorial(reloaded);
                Assert.Equal(DynamicTutorialStepType.SetWorkshopItem.ToString(), reloaded.StateInfo.currentStepId);
                Assert.False(reloaded.IsAbleRaiseFirstStep);
            }
            finally
            {
                Object.DestroyImmediate(scene.Root);
            }
        }
    }
}
