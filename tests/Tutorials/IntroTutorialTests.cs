/*
 * Enters the intro tutorial's scene through the program's start, as a new player who takes the
 * offered hero would, and then checks what the tutorial does: waves of bots, transitions on
 * events, walking the hero by the move stick, buying a tower and a reinforcement, and the end that
 * leaves for the menu. Each test builds its step chain in code under an inactive root, wires
 * serialized fields through TestWorld.Set, activates the root and runs frames before asserting.
 * Started, BotConfig, Step and HeroStep build the configs and steps that the tests share. The
 * tests with a try block call GameState.OnLaunchFrontend in its finally.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ClientSideTutorials.Aspects;
using ClientSideTutorials.Scripts.StateMachine.AI;
using ClientSideTutorials.Scripts.Tutorial;
using ClientSideTutorials.Scripts.Tutorial.Actions;
using ClientSideTutorials.Scripts.Tutorial.Elements;
using Core;
using Core.GameLogic.AI;
using Core.GameLogic.Aspects;
using Core.GameLogic.Guns;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Aspects.Configs.AIConfigs;
using Core.Shared.GameLogic.Aspects.CollidableObjects;
using Core.Shared.GameLogic.GameObjects;
using Core.UI.SlotsElements;
using ClientSideTutorials.Scripts.Skills;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests.Tutorials
{
    /// <summary>
    /// The offline intro tutorial, in its scene as the start creates it: the level's step chain (scene
    /// content, given here) runs on the scene's events and targeting controllers; a wave action spawns standalone
    /// bots (team, health, death and AI aspects from their config) and the next step starts once the wave is killed.
    /// </summary>
    public class IntroTutorialTests
    {
        /// <summary>
        /// The level's first step under an inactive step chain, as the level's asset holds it: the control action given the
        /// scene's sticks and the action that makes the player's hero (a unit of the player's team with a body and a movable
        /// aspect, and the other aspects given); the step's other actions are the test's.
        /// </summary>
        private static TutorialStepElement HeroStep(out GameObject steps, out TutorialTeamAspectConfig team, out List<TutorialAction> actions, params AspectConfig[] heroAspects)
        {
            // The stick is found in the scene by its object's name, so it must exist once
            // EnterIntroTutorial has run.
            var moveStick = GameObject.Find("MovementJoystick").GetComponent<SlotJoystickElement>();
            // The team config goes back to the caller through the out parameter, so objects that
            // the caller sets up later (such as a tower or a soldier) can take the hero's team.
            team = ScriptableObject.CreateInstance<TutorialTeamAspectConfig>();
            team.BaseTeam = Team.Team0;
            var body = ScriptableObject.CreateInstance<TutorialCollidableObjectAspectConfig>();
            body.ColliderType = CollidersTypes.BoxCollider;
            body.IsNeedUseRigidbody = true;
            var movable = ScriptableObject.CreateInstance<TutorialMovableAspectConfig>();
            movable.IsBelongsToUser = true;
            movable.MaxSpeed = 6f;
            // The hero's object config is looked up by name in the match world, made a unit, and
            // given the same name as its playFabId field.
            var hero = Match.MatchWorld.ObjectConfig("Tutorial-Character-Armorer");
            hero.GameObjectType = GameObjectType.Unit;
            TestWorld.Set(hero, "playFabId", "Tutorial-Character-Armorer");
            // Team, body and movable come first, then any aspects that the caller passes. Started
            // wraps each one as an already started container.
            TestWorld.Set(hero, "ClientAspectsConfigs", new[] { Started(team), Started(body), Started(movable) }.Concat(heroAspects.Select(Started)).ToArray());
            steps = new GameObject("Steps");
            // The root stays inactive so that the chain cannot start before every step and action
            // is wired; the caller activates it.
            steps.SetActive(false);
            steps.AddComponent<TutorialStepsController>();
            // Steps are parented under the root in creation order, so the start step is made
            // first.
            var first = Step(steps.transform, "Start");
            var control = first.gameObject.AddComponent<ConfigureTutorialControlAction>();
            TestWorld.Set(control, "movementJoystick", moveStick);
            TestWorld.Set(control, "firingJoystick", GameObject.Find("AttackJoystick").GetComponent<SlotJoystickElement>());
            var character = first.gameObject.AddComponent<TutorialGenerateCharacterAction>();
            TestWorld.Set(character, "spawnPosition", new GameObject("Spawn").transform);
            TestWorld.Set(character, "charactersConfigs", new[] { hero });
            TestWorld.Set(character, "colonelConfig", Match.MatchWorld.ObjectConfig("Colonel"));
            TestWorld.Set(character, "colonelTransform", new GameObject("Colonel").transform);
            // The first step's Actions field is not set here. The caller gets this list, may add
            // actions to it, and must set "Actions" on the returned step itself.
            actions = new List<TutorialAction> { control, character };
            return first;
        }

        /// <summary>
        /// The move stick pressed and dragged to its right for 30 frames: where the player's hero then stands, the stick still held.
        /// </summary>
        private static Vector3 HoldMoveStick(SlotJoystickElement moveStick, out PointerEventData press)
        {
            // The press sits 100 units to the right of the stick's centre, with the stick's
            // transform position taken as a screen point. The same event is used for the down and
            // the drag, so the drag holds that offset for all 30 frames.
            press = new PointerEventData(null) { position = (Vector2)moveStick.transform.position + new Vector2(100f, 0f) };
            moveStick.OnPointerDown(press);
            moveStick.OnDrag(press);
            FrameLoop.Run(30);
            // The stick is never released here, so the caller must send OnPointerUp with the
            // returned press.
            return ((Component)TutorialControlHandler.Instance.Unit).transform.position;
        }

        /// <summary>
        /// The program started by a new player, who takes the hero that the hero choice offers with its button: the
        /// tutorial manager sends the player to the intro tutorial's scene, whose code objects the start creates; the
        /// game's configs that content makes are in the start's configs asset.
        /// </summary>
        internal static void EnterIntroTutorial(System.Func<ScriptableObject[]> content = null)
        {
            // Reset comes first, so no hero or tutorial progress is saved and the start offers the
            // hero choice.
            TestWorld.Reset();
            // The content is invoked after Reset and its configs are appended to the start's
            // configs; with no content, nothing is added.
            global::Start.Program.GameConfigs.AddRange(content?.Invoke() ?? new ScriptableObject[0]);
            // The delegate is declared null first so that its own body can refer to it and
            // unsubscribe.
            System.Action pick = null;
            pick = () =>
            {
                // It unsubscribes on the first basic-data load, so a later load in the same run
                // never presses the button a second time.
                PlayFabCtrl.onLoadBasic -= pick;
                // The pick button is pressed through a coroutine with an offset of 1, not at once
                // inside the load callback.
                Core.SharedSingletons.CoroutinesController.StartSimpleTimeOffsetCoroutine(() =>
                    TestWorld.Widget<UnityEngine.UI.Button>(UI.UGUI.WindowManager.GetWindow<UI.UGUI.CharacterSelectionPanel>(), "PickButton").onClick.Invoke(), 1f);
            };
            PlayFabCtrl.onLoadBasic += pick;
            try
            {
                // The argument is twice the 150 that TestWorld.SignIn uses, which leaves room for
                // the pick and the scene load that follows it.
                global::Start.Program.Run(300);
            }
            finally
            {
                // Clearing the configs in finally keeps this test's content out of the next start,
                // even when the run throws.
                global::Start.Program.GameConfigs.Clear();
            }
            // Every caller relies on this check: after the pick, the active scene must be the
            // death-match tutorial scene.
            Assert.Equal(GlobalConstants.LoadingController.DeathMatchTutorialScene, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }

        /// <summary>
        /// A container that is marked started, so the aspect is active from the moment its object
        /// is created.
        /// </summary>
        private static AspectsConfigContainer Started(AspectConfig config)
        {
            return new AspectsConfigContainer { IsStarted = true, AspectConfig = config };
        }

        /// <summary>
        /// A neutral-team bot with 50 maximum health, an optional invincible flag, a death aspect
        /// and an AI whose only state is an empty state marked initial.
        /// </summary>
        private static GameObjectConfig BotConfig(bool invincible = false)
        {
            var team = ScriptableObject.CreateInstance<TutorialTeamAspectConfig>();
            team.BaseTeam = Team.Neutral;
            var health = ScriptableObject.CreateInstance<TutorialHealthAspectConfig>();
            health.MaxHealth = 50f;
            health.IsInvincible = invincible;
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

        /// <summary>
        /// A bare step under the given parent; its sibling order follows the order of calls.
        /// </summary>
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
                // Both bots spawn at this single point, which is why the first bot's position must
                // equal it.
                var spawnPoint = new GameObject("Spawn").transform;
                spawnPoint.position = new Vector3(5f, 0f, 5f);
                var victory = new GameObject("Victory");
                // The victory object starts inactive; only the Won step's action activates it, so
                // its state shows whether the chain moved on.
                victory.SetActive(false);

                var steps = new GameObject("Steps");
                steps.SetActive(false);
                steps.AddComponent<TutorialStepsController>();
                var wave = Step(steps.transform, "Wave");
                var won = Step(steps.transform, "Won");

                var configure = wave.gameObject.AddComponent<ConfigureTutorialControlAction>();
                TestWorld.Set(configure, "movementJoystick", GameObject.Find("MovementJoystick").GetComponent<SlotJoystickElement>());
                TestWorld.Set(configure, "firingJoystick", GameObject.Find("AttackJoystick").GetComponent<SlotJoystickElement>());
                var spawn = wave.gameObject.AddComponent<TutorialActionSpawnWaves>();
                // The spawn action raises "WaveKilled" once its wave is dead; the transition below
                // waits for that same name with the value true.
                TestWorld.Set(spawn, "successWaveEvent", "WaveKilled");
                TestWorld.Set(spawn, "enemies", new List<GameObjectConfig> { BotConfig(), BotConfig() });
                TestWorld.Set(spawn, "transforms", new List<Transform> { spawnPoint });
                var toWon = new TutorialTransition();
                // The transition from the wave step to the Won step holds once the event is set to
                // true.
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
                // Activating the root starts the chain. Three frames are enough for the wave
                // step's actions to spawn both bots.
                FrameLoop.Run(3);

                Assert.Equal(GameState.State.Tutorial, GameState.activeState);
                Assert.True(TutorialTargetingController.Instance.HasTargets());
                // The targets are copied into a new list, which the test keeps indexing after the
                // bots die and the controller has no targets left.
                var bots = new List<IGameObject>(TutorialTargetingController.Instance.GetTargets[Team.Neutral]);
                Assert.Equal(2, bots.Count);
                Assert.Equal(spawnPoint.position, bots[0].Position);
                Assert.NotNull(bots[0].GetActiveAspect<ITutorialAIControlAspect>());

                // 60 damage against 50 maximum health kills the first bot. Victory stays inactive
                // because the second bot is still alive.
                bots[0].GetActiveAspect<IHealthAspect>().DealDamage(60f);
                FrameLoop.Run(2);
                Assert.True(bots[0].IsDestroyed);
                Assert.False(victory.activeSelf);

                // 20 damage leaves 30 of 50, so the bot lives; the next 30 brings it to 0, the
                // wave is killed and the Won step shows victory.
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
                // Puts the game state back to the front end in finally, even when an assertion
                // fails.
                GameState.OnLaunchFrontend();
            }
        }

        /// <summary>A bot of the wave whose config marks it invincible keeps its health when hit; the other one dies.</summary>
        [Fact]
        public void AnInvincibleBotOfTheWaveKeepsItsHealthWhenHit()
        {
            EnterIntroTutorial();
            try
            {
                var spawnPoint = new GameObject("Spawn").transform;
                var steps = new GameObject("Steps");
                steps.SetActive(false);
                steps.AddComponent<TutorialStepsController>();
                var wave = Step(steps.transform, "Wave");
                var spawn = wave.gameObject.AddComponent<TutorialActionSpawnWaves>();
                TestWorld.Set(spawn, "successWaveEvent", "WaveKilled");
                // The enemies list order carries through to the targets list: the invincible bot
                // is at index 0 and the ordinary one at index 1.
                TestWorld.Set(spawn, "enemies", new List<GameObjectConfig> { BotConfig(invincible: true), BotConfig() });
                TestWorld.Set(spawn, "transforms", new List<Transform> { spawnPoint });
                TestWorld.Set(wave, "Actions", new List<TutorialAction> { spawn });

                steps.SetActive(true);
                FrameLoop.Run(3);
                var bots = new List<IGameObject>(TutorialTargetingController.Instance.GetTargets[Team.Neutral]);
                foreach (var bot in bots)
                {
                    // 60 damage to each bot is more than the 50 health that both configs give.
                    bot.GetActiveAspect<IHealthAspect>().DealDamage(60f);
                }
                FrameLoop.Run(2);

                Assert.False(bots[0].IsDestroyed);
                // The invincible bot still has its full 50 after the hit.
                Assert.Equal(50f, bots[0].GetActiveAspect<IHealthAspect>().CurrentHealth);
                Assert.True(bots[1].IsDestroyed);
            }
            finally
            {
                GameState.OnLaunchFrontend();
            }
        }

        /// <summary>
        /// The level's first step hands the scene's sticks to the control and makes the player's hero; a drag on the
        /// move stick walks the hero (its body moves by the velocity that the movable aspect sets), and it slows to a
        /// stop once the stick is let go; a press on a building place shows the tower buttons, and the tower button
        /// builds a tower there for its cost. The step's teacher line asks for a reinforcement, its objective waits on
        /// the purchase; the reinforcement button buys one for its own cost and raises the event that the chain waits
        /// on, whose next step passes the intro and leaves for the menu. The hero's sword is shown from the start.
        /// </summary>
        [Fact]
        public void TheIntroHeroWalksByTheMoveStickBuysATowerOnThePressedPlaceAndAReinforcementThatEndsTheIntro()
        {
            GunConfig sword = null;
            EnterIntroTutorial(() =>
            {
                // The sword is made inside the content delegate so that it sits in the start's
                // configs. It is captured into the outer variable for the hero's equipment below.
                sword = ScriptableObject.CreateInstance<GunConfig>();
                sword.Prototype = "Gun-Sword";
                // A firing speed with a base value of 1; the targeting and damage module configs
                // are empty instances.
                sword.FiringSpeedModificator = new Core.Shared.ComplexValue.ComplexFloatData { BaseValue = 1 };
                sword.TargetingConfig = ScriptableObject.CreateInstance<Core.Configs.TargetingSystem.TargetingConfig>();
                sword.DamageModuleConfig = ScriptableObject.CreateInstance<GunToTargetDamageModuleConfig>();
                return new ScriptableObject[] { sword };
            });
            try
            {
                var moveStick = GameObject.Find("MovementJoystick").GetComponent<SlotJoystickElement>();
                var equipment = ScriptableObject.CreateInstance<CustomEquipmentAspectConfig>();
                equipment.GunsConfigs = new[] { sword };
                // Equipment with the sword, a gun visual aspect and fire control are added to the
                // hero after its team, body and movable aspects.
                var first = HeroStep(out var steps, out var team, out var actions, equipment,
                    ScriptableObject.CreateInstance<GunVisualAspectConfig>(), ScriptableObject.CreateInstance<TutorialFireControlAspectConfig>());
                var tower = Match.MatchWorld.ObjectConfig("Tutorial-Tower");
                // The tower's only aspect is the hero's team config, so a built tower counts among
                // the player's team targets.
                TestWorld.Set(tower, "ClientAspectsConfigs", new[] { Started(team) });
                var teacher = first.gameObject.AddComponent<TutorialActionTeacher>();
                teacher.Text = "tutorial_buy_reinforcement";
                teacher.Sound = new AudioClip();
                var objective = first.gameObject.AddComponent<TutorialActionObjectives>();
                // The objective completes when "BuyReinforcement" is raised, the same event that
                // the transition to the End step waits on.
                objective.CreateObjectives = new[] { new TutorialActionObjectives.Objective { UniqueName = "Reinforce", Text = "tutorial_objective_reinforcement", TrueEvents = { "BuyReinforcement" } } };
                // An empty array rather than null, so the action has no objectives to remove.
                objective.RemoveObjectives = new TutorialActionObjectives.ObjectiveToDestroy[0];
                actions.AddRange(new TutorialAction[] { teacher, objective });
                TestWorld.Set(first, "Actions", actions);
                var end = Step(steps.transform, "End");
                var toEnd = new TutorialTransition();
                toEnd.Events.Add(new TutorialStep.TransitionEvent { eventName = "BuyReinforcement", requiredValue = true });
                TestWorld.Set(toEnd, "nextStep", end);
                TestWorld.Set(first, "Transitions", new List<TutorialTransition> { toEnd });
                var passed = end.gameObject.AddComponent<TutorialAction_GameState>();
                // The End step sets the front-end state and marks the intro part as finished; the
                // next action then loads the menu.
                passed.setFrontendState = true;
                TestWorld.Set(passed, "finishTutorialPart", true);
                TestWorld.Set(passed, "finishTutorialType", TutorialType.TutorialIntro);
                var toMenu = end.gameObject.AddComponent<TutorialAction_LevelLoader>();
                toMenu.loadMenu = true;
                TestWorld.Set(end, "Actions", new List<TutorialAction> { passed, toMenu });
                // A building place where the player's finger is on the screen.
                var place = new GameObject("BuildingPlace");
                // The place sits 10 units from the camera along the ray through
                // Input.mousePosition. The test later expects the second team target, the tower,
                // at exactly this position.
                place.transform.position = Camera.main.ScreenPointToRay(Input.mousePosition).GetPoint(10f);
                var area = place.AddComponent<TutorialBuildableAreaAspect>();
                TestWorld.Set(area, "selfCollider", place.AddComponent<BoxCollider>());
                // The manager's areas are replaced by this single area, so a press can only pick
                // this place.
                TestWorld.Set(TutorialTowerBuildingManager.Instance, "areas", new[] { area });
                var towerButton = Object.FindObjectOfType<BuyTowerButtonBehaviour>();
                // The scene's tower button and reinforcement button get the test's tower and
                // soldier configs; both configs carry the hero's team.
                TestWorld.Set(towerButton, "towerConfig", tower);
                var soldier = Match.MatchWorld.ObjectConfig("Tutorial-Soldier");
                TestWorld.Set(soldier, "ClientAspectsConfigs", new[] { Started(team) });
                var reinforcementButton = Object.FindObjectOfType<BuyReinforcementBehaviour>();
                TestWorld.Set(reinforcementButton, "reinforcementConfig", soldier);

                // Results are captured inside the counted action and asserted afterwards, so any
                // exception logged during the whole run is counted first.
                var swordShown = false;
                var walked = Vector3.zero;
                var stopped = Vector3.zero;
                var line = "";
                var objectiveDone = false;
                List<IGameObject> bought = null;
                var money = "";
                var exceptions = TestWorld.Exceptions(() =>
                {
                    steps.SetActive(true);
                    FrameLoop.Run(2);
                    var heroGun = ((Component)TutorialControlHandler.Instance.Unit).GetComponent<GunVisualAspect>();
                    // activeGun is a non-public field read by reflection; the sword counts as
                    // shown when that gun object is active.
                    swordShown = ((Core.Visual.Guns.GunVisualObject)TestWorld.Get(heroGun, "activeGun")).gameObject.activeSelf;
                    walked = HoldMoveStick(moveStick, out var press);
                    moveStick.OnPointerUp(press);
                    // After release the hero gets 30 more frames to slow down, and its position is
                    // read again.
                    FrameLoop.Run(30);
                    stopped = ((Component)TutorialControlHandler.Instance.Unit).transform.position;
                    line = TestWorld.Widget<UnityEngine.UI.Text>(Object.FindObjectOfType<Tutorial.UGUI.UGUITeacherHandler>(), "label").text;

                    // A press with no position on the building manager is followed by a frame, so
                    // the tower buttons show before the tower button is released.
                    TutorialTowerBuildingManager.Instance.OnPointerDown(new PointerEventData(null));
                    FrameLoop.Run(1);
                    towerButton.OnPointerUp(new PointerEventData(null));
                    FrameLoop.Run(1);
                    // Clicking the reinforcement button raises the event that both the objective
                    // and the transition wait on.
                    reinforcementButton.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                    FrameLoop.Run(1);
                    objectiveDone = Object.FindObjectOfType<Tutorial.UGUI.UGUIObjectiveHandler>().completeSprite.gameObject.activeSelf;
                    // The player's team after both purchases: hero, tower and soldier, with the
                    // tower second.
                    bought = new List<IGameObject>(TutorialTargetingController.Instance.GetTargets[Team.Team0]);
                    money = TutorialMoneysElement.Instance.GetComponent<UnityEngine.UI.Text>().text;
                    // Runs frames until the End step's loader has reached the main menu scene,
                    // then 30 more frames for the menu to settle.
                    TestWorld.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == GlobalConstants.LoadingController.MainMenuScene);
                    FrameLoop.Run(30);
                });

                Assert.Equal(0, exceptions);
                Assert.True(swordShown);
                // A second at full speed (6) walks about 6 to the right; let go, the hero stops within a short way.
                Assert.InRange(walked.x, 5f, 6.5f);
                // The drag is purely to the right, so the hero's z must stay 0 to three decimals.
                Assert.Equal(0f, walked.z, 3);
                // After release the hero may drift on a little but never back, and by no more than
                // 0.5.
                Assert.InRange(stopped.x - walked.x, 0f, 0.5f);
                Assert.Equal("tutorial_buy_reinforcement", line);
                Assert.True(objectiveDone);
                Assert.Equal(3, bought.Count);
                Assert.Equal(place.transform.position, bought[1].Position);
                Assert.Equal("964", money);
                Assert.Equal(GlobalConstants.LoadingController.MainMenuScene, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                // The intro's passed state is checked after loading the tutorial state from the
                // saved user data.
                TutorialManager.LoadTutorialState(MenuTutorialTests.SavedUserData());
                Assert.True(TutorialManager.IsTutorialPartAlreadyPassed(TutorialType.TutorialIntro));
            }
            finally
            {
                GameState.OnLaunchFrontend();
            }
        }

        /// <summary>
        /// A step that stops the tutorial's machine, run as the hero is made, freezes the hero: a drag on the move
        /// stick does not walk it.
        /// </summary>
        [Fact]
        public void AStepThatStopsTheMachineFreezesTheNewHero()
        {
            EnterIntroTutorial();
            try
            {
                var moveStick = GameObject.Find("MovementJoystick").GetComponent<SlotJoystickElement>();
                var first = HeroStep(out var steps, out _, out var actions);
                // A state-machine action with its default fields, run in the same step as the
                // hero's creation.
                var freeze = first.gameObject.AddComponent<TutorialActionSetStateMachine>();
                actions.Add(freeze);
                TestWorld.Set(first, "Actions", actions);

                // Starts at one, so a run that never assigns the hero's position fails the check
                // on x.
                var walked = Vector3.one;
                var exceptions = TestWorld.Exceptions(() =>
                {
                    steps.SetActive(true);
                    FrameLoop.Run(2);
                    walked = HoldMoveStick(moveStick, out var press);
                    moveStick.OnPointerUp(press);
                });

                Assert.Equal(0, exceptions);
                // The hero's x stays at 0 to three decimals, so it did not walk.
                Assert.Equal(0f, walked.x, 3);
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
            // The first data row (OneToGo, one event true) moves on; the second (not OneToGo, one
            // true) waits; the third (not OneToGo, both true) moves on.
            wait.OneToGo = oneToGo;
            var transition = new TutorialTransition();
            transition.Events.Add(new TutorialStep.TransitionEvent { eventName = "DoorOpened", requiredValue = true });
            // Both events belong to one transition, so OneToGo decides whether one of them is
            // enough.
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
            // The events are set after activation but before any frame runs, so the Wait step's
            // transition sees them on its first check.
            TutorialEventsCtrl.SetEvent("DoorOpened", first);
            TutorialEventsCtrl.SetEvent("KeyTaken", second);
            FrameLoop.Run(3);

            // The Next step's action shows the marker only if the chain moved on.
            Assert.Equal(movesOn, marker.activeSelf);
        }
    }
}
