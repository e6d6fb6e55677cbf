using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using SolleTia.BackEnd;
using SolleTia.Matching;
using UI.UGUI;
using UnityEngine;
using Xunit;

namespace Game.Tests.Tutorials
{
    /// <summary>
    /// F2: the menu-scripted tutorial (TutorialManager starts a part, TutorialSystemCtrl walks its TutorialSteps on
    /// TutorialEventsCtrl events) and the part's state saved to the back end and read back.
    /// </summary>
    public class MenuTutorialTests
    {
        private static void Login()
        {
            PlayFabClientAPI.LoginWithAndroidDeviceID(
                new LoginWithAndroidDeviceIDRequest { AndroidDeviceId = "tutorial-tests", CreateAccount = true },
                result => { }, error => { });
            Assert.True(PlayFabClientAPI.IsClientLoggedIn());
        }

        /// <summary>
        /// As in a new process: a TutorialManager of an earlier test would stay the instance (the new one would
        /// destroy itself in Awake), and what earlier tests subscribed to the match state, the game state and
        /// equipment updates would start further tutorial parts on the new instance.
        /// </summary>
        private static void ForgetEarlierTutorialManager()
        {
            typeof(TutorialManager).GetField("Instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)
                .SetValue(null, null);
            PhotonMatchCtrl.onStateChanged = null;
            GameState.onStateChanged = null;
            PlayFabEquipmentCtrl.onUpdateEquipment = null;
        }

        private static Dictionary<string, UserDataRecord> SavedUserData()
        {
            Dictionary<string, UserDataRecord> data = null;
            PlayFabClientAPI.GetUserData(new GetUserDataRequest(), result => data = result.Data, error => { });
            return data;
        }

        private static TutorialStep Step(string name, TutorialStep.TutorialStepTransition[] transitions,
            params ClientSideTutorials.Scripts.Tutorial.Actions.TutorialAction[] actions)
        {
            var step = new GameObject(name).AddComponent<TutorialStep>();
            step.transitions = transitions;
            step.startActions.AddRange(actions);
            return step;
        }

        [Fact]
        public void MenuTutorialPartAdvancesOnItsEventFinishesAndIsSavedAsPassed()
        {
            TestWorld.Reset();
            ForgetEarlierTutorialManager();
            Login();
            var managerObject = new GameObject("TutorialManager");
            try
            {
                managerObject.AddComponent<TutorialManager>();
                managerObject.AddComponent<TutorialEventsCtrl>();
                GameState.OnLaunchFrontend();

                var finish = new GameObject("Finish").AddComponent<TutorialAction_GameState>();
                finish.setFrontendState = true;
                TestWorld.Set(finish, "finishTutorialPart", true);
                TestWorld.Set(finish, "finishTutorialType", TutorialType.TutorialAbilitiesAndWeapons);
                var hint = new GameObject("Hint");
                hint.SetActive(false);
                var showHint = new GameObject("ShowHint").AddComponent<TutorialAction_GameObjects>();
                showHint.objects = new[]
                {
                    new TutorialAction_GameObjects.GameObjectActions { targetGameObject = hint, activate = true },
                };
                var last = Step("Last", new TutorialStep.TutorialStepTransition[0], showHint, finish);
                var first = Step("WaitForAbilities", new[]
                {
                    new TutorialStep.TutorialStepTransition
                    {
                        transitionName = "abilities chosen",
                        globalEvents = new TutorialStep.TransitionGlobalEvent[0],
                        events = new[] { new TutorialStep.TransitionEvent { eventName = "AbilitiesChosen", requiredValue = true } },
                        targetStep = last,
                    },
                });
                var system = managerObject.AddComponent<TutorialSystemCtrl>();
                system.abilitiesAndWeaponsTutorialStartStep = first;

                TutorialManager.LoadTutorialState(new Dictionary<string, UserDataRecord>());
                Assert.True(TutorialManager.IsTutorialPartNotPassed(TutorialType.TutorialAbilitiesAndWeapons));
                // A player past the intro and the first battle, whom configuring would otherwise send to the intro.
                TutorialManager.FinishTutorialPart(TutorialType.TutorialIntro);
                TutorialManager.FinishTutorialPart(TutorialType.TutorialCombat);
                TutorialManager.ConfigureTutorialManager(system, null);
                TutorialManager.StartTutorialPart(TutorialType.TutorialAbilitiesAndWeapons);
                FrameLoop.Run(3);

                Assert.Equal(GameState.State.Tutorial_Menu, GameState.activeState);
                Assert.Same(first, system.currentStep);
                Assert.True(TutorialManager.IsTutorialInProgress(TutorialType.TutorialAbilitiesAndWeapons));

                TutorialEventsCtrl.SetEvent("AbilitiesChosen", true);
                FrameLoop.Run(2);

                Assert.Same(last, system.currentStep);
                Assert.True(hint.activeSelf);
                Assert.Equal(GameState.State.InMenu, GameState.activeState);
                Assert.False(TutorialManager.IsTutorialInProgress());

                TutorialManager.LoadTutorialState(SavedUserData());
                Assert.True(TutorialManager.IsTutorialPartAlreadyPassed(TutorialType.TutorialAbilitiesAndWeapons));
                Assert.True(TutorialManager.IsTutorialPartNotPassed(TutorialType.TutorialCharacterUpgrade));
            }
            finally
            {
                Object.DestroyImmediate(managerObject);
                GameState.OnLaunchFrontend();
            }
        }

        /// <summary>A part's state only moves forward: skipping never undoes a pass, a later pass replaces a skip.</summary>
        [Theory]
        [InlineData(true, false, TutorialState.TutorialPassed)]
        [InlineData(false, true, TutorialState.TutorialPassed)]
        [InlineData(true, true, TutorialState.TutorialSkipped)]
        public void FinishingAPartOnlyMovesItsStateForward(bool firstSkipped, bool thenSkipped, TutorialState expected)
        {
            TestWorld.Reset();
            ForgetEarlierTutorialManager();
            Login();
            var managerObject = new GameObject("TutorialManager");
            try
            {
                managerObject.AddComponent<TutorialManager>();
                TutorialManager.LoadTutorialState(new Dictionary<string, UserDataRecord>());

                TutorialManager.FinishTutorialPart(TutorialType.TutorialIntro, firstSkipped);
                TutorialManager.FinishTutorialPart(TutorialType.TutorialIntro, thenSkipped);
                TutorialManager.LoadTutorialState(SavedUserData());

                Assert.Equal(expected == TutorialState.TutorialPassed,
                    TutorialManager.IsTutorialPartAlreadyPassed(TutorialType.TutorialIntro));
                Assert.False(TutorialManager.IsTutorialPartNotPassed(TutorialType.TutorialIntro));
            }
            finally
            {
                Object.DestroyImmediate(managerObject);
            }
        }
    }
}
