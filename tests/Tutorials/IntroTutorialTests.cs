using System.Collections.Generic;
using System.Reflection;
using ClientSideTutorials.Aspects;
using ClientSideTutorials.Scripts.StateMachine.AI;
using ClientSideTutorials.Scripts.Tutorial;
using ClientSideTutorials.Scripts.Tutorial.Actions;
using ClientSideTutorials.Scripts.Tutorial.Elements;
using Core;
using Core.GameLogic.AI;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Aspects.Configs.AIConfigs;
using Core.Shared.GameLogic.GameObjects;
using SolleTia.BackEnd;
using UnityEngine;
using Xunit;

namespace Game.Tests.Tutorials
{
    /// <summary>
    /// F1: the offline intro tutorial, in its scene as the start creates it: the level's step chain (scene
    /// content, given here) runs on the scene's events and targeting controllers; a wave action spawns standalone
    /// bots (team, health, death and AI aspects from their config) and the next step starts once the wave is killed.
    /// </summary>
    public class IntroTutorialTests
    {
        /// <summary>
        /// The program started by a new player, who takes the hero that the hero choice offers with its button: the
        /// tutorial manager sends the player to the intro tutorial's scene, whose code objects the start creates.
        /// </summary>
        internal static void EnterIntroTutorial()
        {
            TestWorld.Reset();
            System.Action pick = null;
            pick = () =>
            {
                PlayFabCtrl.onLoadBasic -= pick;
                Core.SharedSingletons.CoroutinesController.StartSimpleTimeOffsetCoroutine(() =>
                    TestWorld.Widget<UnityEngine.UI.Button>(UI.UGUI.WindowManager.GetWindow<UI.UGUI.CharacterSelectionPanel>(), "PickButton").onClick.Invoke(), 1f);
            };
            PlayFabCtrl.onLoadBasic += pick;
            global::Start.Program.Run(300);
            Assert.Equal(GlobalConstants.LoadingController.DeathMatchTutorialScene, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }

        private static AspectsConfigContainer Started(AspectConfig config)
        {
            return new AspectsConfigContainer { IsStarted = true, AspectConfig = config };
        }

        private static GameObjectConfig BotConfig()
        {
            var team = ScriptableObject.CreateInstance<TutorialTeamAspectConfig>();
            team.BaseTeam = Team.Neutral;
            var health = ScriptableObject.CreateInstance<TutorialHealthAspectConfig>();
            health.MaxHealth = 50f;
            var idle = ScriptableObject.CreateInstance<TutorialEmptyAIStateConfig>();
            var ai = ScriptableObject.CreateInstance<TutorialAIControlAspectConfig>();
            ai.AiControlConfig = new AiControlConfig();
            ai.AiControlConfig.aiStatesInfoList.Add(new AIControllerStateInfoContainer { aiState = idle, isInitial = true });

            var bot = ScriptableObject.CreateInstance<GameObjectConfig>();
            bot.name = "Tutorial-Wolf";
            bot.GameObjectType = GameObjectType.Unit;
            TestWorld.Set(bot, "ClientAspectsConfigs", new[]
            {
                Started(team), Started(health),
                Started(ScriptableObject.CreateInstance<TutorialDeathAspectConfig>()), Started(ai),
            });
            return bot;
        }

        private static TutorialStepElement Step(Transform parent, string name)
        {
            var step = new GameObject(name).AddComponent<TutorialStepElement>();
            step.transform.parent = parent;
            return step;
        }

        [Fact]
        public void IntroTutorialSpawnsAWaveOfBotsAndMovesOnWhenTheWaveIsKilled()
        {
            EnterIntroTutorial();
            try
            {
                var spawnPoint = new GameObject("Spawn").transform;
                spawnPoint.position = new Vector3(5f, 0f, 5f);
                var victory = new GameObject("Victory");
                victory.SetActive(false);

                var steps = new GameObject("Steps");
                steps.SetActive(false);
                steps.AddComponent<TutorialStepsController>();
                var wave = Step(steps.transform, "Wave");
                var won = Step(steps.transform, "Won");

                var configure = wave.gameObject.AddComponent<ConfigureTutorialControlAction>();
                var spawn = wave.gameObject.AddComponent<TutorialActionSpawnWaves>();
                TestWorld.Set(spawn, "successWaveEvent", "WaveKilled");
                TestWorld.Set(spawn, "enemies", new List<GameObjectConfig> { BotConfig(), BotConfig() });
                TestWorld.Set(spawn, "transforms", new List<Transform> { spawnPoint });
                var toWon = new TutorialTransition();
                toWon.Events.Add(new TutorialStep.TransitionEvent { eventName = "WaveKilled", requiredValue = true });
                TestWorld.Set(toWon, "nextStep", won);
                TestWorld.Set(wave, "Actions", new List<TutorialAction> { configure, spawn });
                TestWorld.Set(wave, "Transitions", new List<TutorialTransition> { toWon });

                var showVictory = won.gameObject.AddComponent<TutorialAction_GameObjects>();
                showVictory.objects = new[]
                {
                    new TutorialAction_GameObjects.GameObjectActions { targetGameObject = victory, activate = true },
                };
                TestWorld.Set(won, "Actions", new List<TutorialAction> { showVictory });

                steps.SetActive(true);
                FrameLoop.Run(3);

                Assert.Equal(GameState.State.Tutorial, GameState.activeState);
                Assert.True(TutorialTargetingController.Instance.HasTargets());
                var bots = new List<IGameObject>(TutorialTargetingController.Instance.GetTargets[Team.Neutral]);
                Assert.Equal(2, bots.Count);
                Assert.Equal(spawnPoint.position, bots[0].Position);
                Assert.NotNull(bots[0].GetActiveAspect<ITutorialAIControlAspect>());

                bots[0].GetActiveAspect<IHealthAspect>().DealDamage(60f);
                FrameLoop.Run(2);
                Assert.True(bots[0].IsDestroyed);
                Assert.False(victory.activeSelf);

                bots[1].GetActiveAspect<IHealthAspect>().DealDamage(20f);
                FrameLoop.Run(2);
                Assert.False(bots[1].IsDestroyed);
                bots[1].GetActiveAspect<IHealthAspect>().DealDamage(30f);
                FrameLoop.Run(2);

                Assert.False(TutorialTargetingController.Instance.HasTargets());
                Assert.True(victory.activeSelf);
            }
            finally
            {
                GameState.OnLaunchFrontend();
            }
        }

        /// <summary>A step with OneToGo moves on when any event of a transition holds; without it, only when all do.</summary>
        [Theory]
        [InlineData(true, true, false, true)]
        [InlineData(false, true, false, false)]
        [InlineData(false, true, true, true)]
        public void StepMovesOnWhenAnyOrAllOfItsTransitionEventsHold(bool oneToGo, bool first, bool second, bool movesOn)
        {
            EnterIntroTutorial();
            var marker = new GameObject("Marker");
            marker.SetActive(false);
            var steps = new GameObject("Steps");
            steps.SetActive(false);
            steps.AddComponent<TutorialStepsController>();
            var wait = Step(steps.transform, "Wait");
            var next = Step(steps.transform, "Next");
            wait.OneToGo = oneToGo;
            var transition = new TutorialTransition();
            transition.Events.Add(new TutorialStep.TransitionEvent { eventName = "DoorOpened", requiredValue = true });
            transition.Events.Add(new TutorialStep.TransitionEvent { eventName = "KeyTaken", requiredValue = true });
            TestWorld.Set(transition, "nextStep", next);
            TestWorld.Set(wait, "Transitions", new List<TutorialTransition> { transition });
            var show = next.gameObject.AddComponent<TutorialAction_GameObjects>();
            show.objects = new[]
            {
                new TutorialAction_GameObjects.GameObjectActions { targetGameObject = marker, activate = true },
            };
            TestWorld.Set(next, "Actions", new List<TutorialAction> { show });

            steps.SetActive(true);
            TutorialEventsCtrl.SetEvent("DoorOpened", first);
            TutorialEventsCtrl.SetEvent("KeyTaken", second);
            FrameLoop.Run(3);

            Assert.Equal(movesOn, marker.activeSelf);
        }
    }
}
