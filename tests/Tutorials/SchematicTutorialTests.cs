using Core;
using PlayFab.Internal;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.Tutorials
{
    /// <summary>
    /// The capture points' rules tutorial, a scene of schematic parts that a returning player at the fourth level
    /// is sent to from the lobby.
    /// </summary>
    public class SchematicTutorialTests
    {
        /// <summary>
        /// A part (content) in the scroll view's content plays its animation when shown; the scene's two parts are
        /// swiped from the first to the second, which at its end shows the finish button; the button passes the part
        /// and takes the player back to the menu, which goes on into the search for a match.
        /// </summary>
        [Fact]
        public void TheRulesPartsAreSwipedToTheLastWhoseFinishButtonPassesThePartAndReturnsToTheMenu()
        {
            TestWorld.Reset();
            var finishShownFirst = true;
            var finishShown = false;
            var scenes = new System.Collections.Generic.List<string>();
            UnityEngine.Events.UnityAction<Scene, LoadSceneMode> onLoaded = (scene, mode) =>
            {
                scenes.Add(scene.name);
                var rules = Object.FindObjectOfType<TutorialSchematicCtrl>();
                if (rules == null)
                {
                    return;
                }
                var scroll = rules.dragSnapper.GetComponent<UnityEngine.UI.ScrollRect>();
                foreach (var endEvents in new[] { "\"OnPlayed\"", "\"OnPlayed\", \"EnableExitButton\"" })
                {
                    var part = new GameObject("Part");
                    part.transform.SetParent(scroll.content);
                    part.AddComponent<Animator>().runtimeAnimatorController = RuntimeAnimatorController.FromJson(
                        "{ \"layers\": [ { \"name\": \"Base Layer\", \"states\": [ { \"name\": \"Idle\" }, { \"name\": \"Play\", \"endEvents\": [ " + endEvents + " ] } ]," +
                        " \"transitions\": [ { \"from\": \"Idle\", \"to\": \"Play\", \"ifTrue\": [ \"restart\" ] } ] } ] }");
                    part.AddComponent<TutorialSchematicPart>();
                }
                // The player reads the first part and swipes most of the way to the second (the view scrolls as the
                // finger drags it), reads that, then takes the finish button once it shows.
                SharedSingletons.CoroutinesController.StartSimpleTimeOffsetCoroutine(() =>
                {
                    finishShownFirst = rules.finishButton.activeInHierarchy;
                    rules.dragSnapper.OnBeginDrag(new UnityEngine.EventSystems.PointerEventData(null));
                    scroll.horizontalNormalizedPosition = 0.7f;
                    rules.dragSnapper.OnEndDrag(new UnityEngine.EventSystems.PointerEventData(null));
                }, 2f);
                SharedSingletons.CoroutinesController.StartSimpleTimeOffsetCoroutine(() =>
                {
                    finishShown = rules.finishButton.activeInHierarchy;
                    rules.finishButton.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                }, 4f);
            };
            System.Action returning = null;
            returning = () =>
            {
                PlayFabCtrl.onLoadBasic -= returning;
                foreach (var passed in new[]
                {
                    TutorialType.TutorialIntro, TutorialType.TutorialCombat, TutorialType.TutorialAbilitiesAndWeapons,
                    TutorialType.TutorialInGameTowersReinforcements, TutorialType.TutorialReinforcementsAndTowers,
                })
                {
                    TutorialManager.FinishTutorialPart(passed);
                }
                PlayFabStandIn.SetReadOnlyData(PlayFabCtrl.PlayFabId, "level", "4");
                PlayFabUserInfoCtrl.UpdateUserInfo();
                SharedSingletons.CoroutinesController.StartSimpleTimeOffsetCoroutine(() =>
                {
                    SceneManager.sceneLoaded += onLoaded;
                    TestWorld.Widget<UnityEngine.UI.Button>(WindowManager.GetWindow<CharacterSelectionPanel>(), "PickButton").onClick.Invoke();
                }, 1f);
            };
            PlayFabCtrl.onLoadBasic += returning;
            try
            {
                var exceptions = TestWorld.Exceptions(() => global::Start.Program.Run(500));

                Assert.Equal(0, exceptions);
                Assert.False(finishShownFirst);
                Assert.True(finishShown);
                var rulesScene = scenes.IndexOf(GlobalConstants.LoadingController.SchematicTutorialDeathMatchScene);
                Assert.InRange(rulesScene, 0, scenes.Count - 1);
                Assert.Contains(GlobalConstants.LoadingController.MainMenuScene, scenes.GetRange(rulesScene, scenes.Count - rulesScene));
                Assert.True(TutorialManager.IsTutorialPartAlreadyPassed(TutorialType.TutorialCapturePointSchematic));
            }
            finally
            {
                SceneManager.sceneLoaded -= onLoaded;
            }
        }
    }
}
