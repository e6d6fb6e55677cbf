using ClientSideTutorials.Aspects;
using ClientSideTutorials.Scripts.Tutorial.Elements;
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
            TestWorld.Reset();
            var camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            var stick = new GameObject("MovementJoystick").AddComponent<SlotJoystickElement>();
            new TutorialControlHandler(stick, null, null);

            var body = ScriptableObject.CreateInstance<TutorialCollidableObjectAspectConfig>();
            body.ColliderType = CollidersTypes.BoxCollider;
            body.IsNeedUseRigidbody = true;
            var movable = ScriptableObject.CreateInstance<TutorialMovableAspectConfig>();
            movable.IsBelongsToUser = true;
            movable.MaxSpeed = 6f;
            var player = ScriptableObject.CreateInstance<GameObjectConfig>();
            player.GameObjectType = GameObjectType.Unit;
            TestWorld.Set(player, "ClientAspectsConfigs", new[]
            {
                new AspectsConfigContainer { IsStarted = true, AspectConfig = body },
                new AspectsConfigContainer { IsStarted = true, AspectConfig = movable },
            });
            var unit = new GameObject("Player");
            unit.AddComponent<StandaloneGameObject>().Initialize(player);
            FrameLoop.Run(1);

            var press = new PointerEventData(null) { position = new Vector2(100f, 0f) };
            stick.OnPointerDown(press);
            stick.OnDrag(press);
            FrameLoop.Run(30);
            var walked = unit.transform.position;
            stick.OnPointerUp(press);
            FrameLoop.Run(30);

            Assert.InRange(walked.x, 5f, 6.5f);
            Assert.Equal(0f, walked.z, 3);
            Assert.InRange(unit.transform.position.x - walked.x, 0f, 0.5f);
        }
    }
}
