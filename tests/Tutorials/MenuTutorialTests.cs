using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Internal;
using SolleTia.BackEnd;
using SolleTia.Matching;
using UI.UGUI;
using UnityEngine;
using Xunit;

namespace Game.Tests.Tutorials
{
    /// <summary>
    /// The menu-scripted tutorial: TutorialManager, a root of the menu scene, starts the part that is due
    /// when the lobby configures it with its TutorialSystemCtrl, and keeps each part's state in the back end.
    /// </summary>
    public class MenuTutorialTests
    {
        internal static Dictionary<string, UserDataRecord> SavedUserData()
        {
            Dictionary<string, UserDataRecord> data = null;
            PlayFabClientAPI.GetUserData(new GetUserDataRequest(), result => data = result.Data, error => { });
            TestWorld.RunUntil(() => data != null);
            return data;
        }

        /// <summary>
        /// The menu's step chain is scene content: the part's first step waits until the lobby shows (its event) while
        /// no new gun is crafted (a global event, known as not raised once the menu's tutorial events wake); the next
        /// step ends the part.
        /// </summary>
        [Fact]
        public void PastTheIntroAndFirstBattleTheLobbyStartsTheAbilitiesPartWhoseStepsMoveOnTheirEventsToItsEnd()
        {
            TestWorld.Menu();
            Assert.True(TutorialManager.IsTutorialPartNotPassed(TutorialType.TutorialIntro));
            TutorialManager.FinishTutorialPart(TutorialType.TutorialIntro);
            TutorialManager.FinishTutorialPart(TutorialType.TutorialCombat);
            // The first battle's reward, the second level, as the game server writes it.
            PlayFabStandIn.SetReadOnlyData(PlayFabCtrl.PlayFabId, "level", "1");
            PlayFabUserInfoCtrl.UpdateUserInfo();
            FrameLoop.Run(5);
            var tutorial = Object.FindObjectOfType<TutorialSystemCtrl>();
            var end = new GameObject("End").AddComponent<TutorialStep>();
            end.transitions = new TutorialStep.TutorialStepTransition[0];
            var finish = end.gameObject.AddComponent<TutorialAction_GameState>();
            finish.setFrontendState = true;
            TestWorld.Set(finish, "finishTutorialPart", true);
            TestWorld.Set(finish, "finishTutorialType", TutorialType.TutorialAbilitiesAndWeapons);
            end.startActions.Add(finish);
            tutorial.abilitiesAndWeaponsTutorialStartStep.transitions = new[]
            {
                new TutorialStep.TutorialStepTransition
                {
                    globalEvents = new[]
                    {
                        new TutorialStep.TransitionGlobalEvent
                        {
                            globalEvents = TutorialEventsCtrl.TutorialGlobalEvents.GlobalEvent_MatchGamePanelActive,
                            requiredValue = true,
                        },
                        new TutorialStep.TransitionGlobalEvent
                        {
                            globalEvents = TutorialEventsCtrl.TutorialGlobalEvents.GlobalEvent_Armory_NewGunCrafted,
                            requiredValue = false,
                        },
                    },
                    events = new TutorialStep.TransitionEvent[0],
                    targetStep = end,
                },
            };

            TestWorld.PickHero();
            Assert.True(TutorialManager.IsTutorialInProgress(TutorialType.TutorialAbilitiesAndWeapons));
            Assert.Equal(GameState.State.Tutorial_Menu, GameState.activeState);
            FrameLoop.Run(15);
            TutorialManager.LoadTutorialState(SavedUserData());

            Assert.Equal(GameState.State.InMenu, GameState.activeState);
            Assert.False(TutorialManager.IsTutorialInProgress());
            Assert.True(TutorialManager.IsTutorialPartAlreadyPassed(TutorialType.TutorialAbilitiesAndWeapons));
            Assert.True(TutorialManager.IsTutorialPartNotPassed(TutorialType.TutorialCharacterUpgrade));
        }

        /// <summary>A part's state only moves forward: skipping never undoes a pass, a later pass replaces a skip.</summary>
        [Theory]
        [InlineData(true, false, TutorialState.TutorialPassed)]
        [InlineData(false, true, TutorialState.TutorialPassed)]
        [InlineData(true, true, TutorialState.TutorialSkipped)]
        public void FinishingAPartOnlyMovesItsStateForward(bool firstSkipped, bool thenSkipped, TutorialState expected)
        {
            TestWorld.Menu();

            TutorialManager.FinishTutorialPart(TutorialType.TutorialIntro, firstSkipped);
            TutorialManager.FinishTutorialPart(TutorialType.TutorialIntro, thenSkipped);
            TutorialManager.LoadTutorialState(SavedUserData());

            Assert.Equal(expected == TutorialState.TutorialPassed,
                TutorialManager.IsTutorialPartAlreadyPassed(TutorialType.TutorialIntro));
            Assert.False(TutorialManager.IsTutorialPartNotPassed(TutorialType.TutorialIntro));
        }
    }
}
