/*
 * Builds a two-step dynamic tutorial by hand in the menu scene, gives it to the tutorials'
 * controller as its only tutorial, then leaves the settings panel. The test expects the first
 * step's button teacher to show its text and OK button. Pressing OK should hide that teacher, show
 * the second step's teacher under the characters and record the second step as current.
 */
using System.Collections.Generic;
using Tutorial.DynamicTutorial;
using UnityEngine;
using UnityEngine.UI;
using UI.UGUI;
using Xunit;

namespace Game.Tests.Tutorials
{
    /// <summary>
    /// The dynamic tutorials' controller, a root of the menu scene, raises the suitable tutorial when the player
    /// leaves a menu panel; its teachers show the steps.
    /// </summary>
    public class DynamicTutorialTests
    {
        /// <summary>
        /// The scene's dynamic tutorial (content): its first step's teacher speaks with an OK button that raises the
        /// next step, whose teacher speaks in turn.
        /// </summary>
        [Fact]
        public void LeavingTheSettingsShowsTheSuitableTutorialsTeacherWhoseOkGoesOnToTheNextStep()
        {
            TestWorld.Menu();
            var tutorial = new GameObject("PassQuestsTutorial").AddComponent<DynamicTutorial>();
            TestWorld.Set(tutorial, "tutorialType", DynamicTutorialType.PassQuestsTutorial);
            // The OK logic names the same tutorial type and the step to raise; ReadNewQuestInfo
            // must match the stepId given to read below, or the press has no step to move to.
            var goOn = tutorial.gameObject.AddComponent<RaiseEventTutorialOkButtonLogic>();
            TestWorld.Set(goOn, "tutorialType", DynamicTutorialType.PassQuestsTutorial);
            TestWorld.Set(goOn, "stepType", DynamicTutorialStepType.ReadNewQuestInfo);
            var open = tutorial.gameObject.AddComponent<ShowTeacherWithButtonDynamicTutorialStep>();
            TestWorld.Set(open, "stepId", DynamicTutorialStepType.SelectQuestsWindow);
            TestWorld.Set(open, "teacherType", TeacherType.TeacherWithButton);
            TestWorld.Set(open, "localization", "tutorial_quests_open");
            TestWorld.Set(open, "additiveButtons", new Button[0]);
            // Hands goOn to the first step as its OK logic, so the teacher's OK button is the one
            // that raises the next step.
            TestWorld.Set(open, "okLogics", new TutorialOkButtonLogic[] { goOn });
            var read = tutorial.gameObject.AddComponent<ShowTeacherWithTextDynamicTutorialStep>();
            TestWorld.Set(read, "stepId", DynamicTutorialStepType.ReadNewQuestInfo);
            TestWorld.Set(read, "teacherType", TeacherType.TeacherUnderCharacters);
            TestWorld.Set(read, "localization", "tutorial_quests_read");
            // Step order in this array puts open first, which is the step expected on leaving the
            // settings.
            TestWorld.Set(tutorial, "steps", new DynamicTutorialStep[] { open, read });
            // Replaces the controller's list, so only this tutorial can be chosen when the panel
            // closes.
            TestWorld.Set(DynamicTutorialsController.Instance, "tutorials", new List<DynamicTutorial> { tutorial });
            var settings = TestWorld.Open<SettingsPanel>(PanelType.SettingsPanel);

            settings.OnTapBackButton();
            // Two frames pass before the checks so the back tap's effects can show.
            FrameLoop.Run(2);

            Assert.False(settings.gameObject.activeSelf);
            var teacher = DynamicTutorialsController.Instance.GetTeacher(TeacherType.TeacherWithButton);
            Assert.True(teacher.TeacherObject.activeInHierarchy);
            Assert.Equal(Localization.Get("tutorial_quests_open", true), teacher.TeacherCloudText.text);
            Assert.True(teacher.TeacherOkButton.gameObject.activeInHierarchy);

            teacher.TeacherOkButton.onClick.Invoke();
            FrameLoop.Run(2);

            var next = DynamicTutorialsController.Instance.GetTeacher(TeacherType.TeacherUnderCharacters);
            Assert.False(teacher.TeacherObject.activeSelf);
            Assert.True(next.TeacherObject.activeInHierarchy);
            Assert.Equal(Localization.Get("tutorial_quests_read", true), next.TeacherCloudText.text);
            // The state keeps the step id as a string, so the enum is compared through ToString.
            Assert.Equal(DynamicTutorialStepType.ReadNewQuestInfo.ToString(), tutorial.StateInfo.currentStepId);
        }
    }
}
