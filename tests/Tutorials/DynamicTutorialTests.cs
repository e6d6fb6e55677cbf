using Tutorial.DynamicTutorial;
using UnityEngine;
using UI.UGUI;
using Xunit;

namespace Game.Tests.Tutorials
{
    /// <summary>
    /// F2: the dynamic tutorials' controller, a root of the menu scene, is asked for a suitable tutorial when
    /// the player leaves a menu panel.
    /// </summary>
    public class DynamicTutorialTests
    {
        [Fact]
        public void LeavingTheSettingsRaisesTheSuitableDynamicTutorial()
        {
            TestWorld.Menu();
            var settings = TestWorld.Open<SettingsPanel>(PanelType.SettingsPanel);
            var raised = 0;
            DynamicTutorialsController.Instance.OnRaiseSuitableTutorial += () => raised++;

            settings.OnTapBackButton();
            FrameLoop.Run(2);

            Assert.Equal(1, raised);
            Assert.False(settings.gameObject.activeSelf);
        }
    }
}
