using System.Collections.Generic;
using ClientSideTutorials.Aspects;
using ClientSideTutorials.Scripts.Tutorial;
using ClientSideTutorials.Scripts.Tutorial.Actions;
using ClientSideTutorials.Scripts.Tutorial.Elements;
using Core;
using Core.Shared.GameLogic.Aspects.CollidableObjects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using Core.UI.SlotsElements;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests.Match
{
    /// <summary>
    /// F1: the player's unit of the offline intro tutorial walks where the movement stick points: its movable aspect
    /// sets the body's velocity each fixed step, and the body moves by it.
    /// </summary>
    public class TutorialUnitMovementTests
    {
        [Fact]
        public void PlayersTutorialUnitWalksWhereTheStickPoints()
        {
            Tutorials.IntroTutorialTests.EnterIntroTutorial();
            try
            {
                // The level's content: the first step hands the HUD's movement stick to the control and puts the
                // player's tutorial hero (team, body and movement) at the spawn point. The start's tutorial scene has no
                // movement stick, so it is made here too.
                var stick = new GameObject("MovementJoystick").AddComponent<SlotJoystickElement>();
                var body = ScriptableObject.CreateInstance<TutorialCollidableObjectAspectConfig>();
                body.ColliderType = CollidersTypes.BoxCollider;
                body.IsNeedUseRigidbody = true;
                var team = ScriptableObject.CreateInstance<TutorialTeamAspectConfig>();
                team.BaseTeam = Team.Team0;
                var movable = ScriptableObject.CreateInstance<TutorialMovableAspectConfig>();
                movable.IsBelongsToUser = true;
                movable.MaxSpeed = 6f;
                var hero = MatchWorld.ObjectConfig("Tutorial-Character-Armorer");
                hero.GameObjectType = GameObjectType.Unit;
                TestWorld.Set(hero, "playFabId", "Tutorial-Character-Armorer");
                TestWorld.Set(hero, "ClientAspectsConfigs", new[]
                {
                    new AspectsConfigContainer { IsStarted = true, AspectConfig = team },
                    new AspectsConfigContainer { IsStarted = true, AspectConfig = body },
                    new AspectsConfigContainer { IsStarted = true, AspectConfig = movable },
                });

                var steps = new GameObject("Steps");
                steps.SetActive(false);
                steps.AddComponent<TutorialStepsController>();
                var first = new GameObject("Start").AddComponent<TutorialStepElement>();
                first.transform.parent = steps.transform;
                var control = first.gameObject.AddComponent<ConfigureTutorialControlAction>();
                TestWorld.Set(control, "movementJoystick", stick);
                var character = first.gameObject.AddComponent<TutorialGenerateCharacterAction>();
                TestWorld.Set(character, "spawnPosition", new GameObject("Spawn").transform);
                TestWorld.Set(character, "charactersConfigs", new[] { hero });
                TestWorld.Set(character, "colonelConfig", MatchWorld.ObjectConfig("Colonel"));
                TestWorld.Set(character, "colonelTransform", new GameObject("Colonel").transform);
                TestWorld.Set(first, "Actions", new List<TutorialAction> { control, character });
                steps.SetActive(true);
                FrameLoop.Run(2);
                var unit = ((Component)TutorialControlHandler.Instance.Unit).transform;

                var press = new PointerEventData(null) { position = new Vector2(100f, 0f) };
                stick.OnPointerDown(press);
                stick.OnDrag(press);
                FrameLoop.Run(30);
                var walked = unit.position;
                stick.OnPointerUp(press);
                FrameLoop.Run(30);

                Assert.InRange(walked.x, 5f, 6.5f);
                Assert.Equal(0f, walked.z, 3);
                Assert.InRange(unit.position.x - walked.x, 0f, 0.5f);
            }
            finally
            {
                GameState.OnLaunchFrontend();
            }
        }
    }
}
