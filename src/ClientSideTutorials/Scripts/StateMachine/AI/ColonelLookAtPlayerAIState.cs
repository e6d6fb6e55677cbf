/*
 * Keeps a unit standing still and turned toward the tutorial's player unit. Enter halts movement
 * once through the movable aspect. Each Execute then recomputes the facing from the two positions,
 * and the state exits once the player unit is gone. The config asset creates, initializes and
 * reports the state type.
 */
using UnityEngine;
using ClientSideTutorials.Aspects;
using Core.GameLogic.AI;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.FireAspects;
using Core.Shared.GameLogic.GameObjects;
using Core.Shared.TargetingSystem;

namespace ClientSideTutorials.Scripts.StateMachine.AI
{
   public class ColonelLookAtPlayerAIState : AIBaseState<ColonelLookAtPlayerAIStateConfig>
{
    private float lastEnterStateTime;

    public override void Enter()
    {
        // The cast assumes the active movable aspect is the tutorial implementation. Clearing both
        // flags halts whatever movement is under way.
        var moveAspect = (TutorialMovableAspect) ControlledUnit.GetActiveAspect<IMovableAspect>();
        moveAspect.IsMoving = false;
        moveAspect.MoveToPoint = false;
    }

    public override void Execute(float delaySinceLastExecute)
    {

        if (Scripts.Tutorial.Elements.TutorialControlHandler.Instance.Unit == null)
        {
            Exit();
            return;
        }

        // Unit-length direction from this unit to the player; e.g. player at (10,0,0) and unit at
        // (4,0,0) gives (1,0,0).
        var faceDirection = (Scripts.Tutorial.Elements.TutorialControlHandler.Instance.Unit.Position - ControlledUnit.Position).normalized;
        ControlledUnit.GetActiveAspect<IFaceDirectionAspect>().SetFaceDirection(faceDirection);
    }
}

[CreateAssetMenu(menuName = "Configs/AI/Tutorial/ColonelLookAtPlayerAIStateConfig",
        fileName = "ColonelLookAtPlayerAIStateConfig")]
    [System.Serializable]
    public class ColonelLookAtPlayerAIStateConfig : AIStateConfig
    {
        public override IAIState Create(IGameObject owner)
        {
            var state = new ColonelLookAtPlayerAIState();
            state.Initialize(this);
            return state;
        }

        public override System.Type GetObjectType()
        {
            return typeof(ColonelLookAtPlayerAIState);
        }
    }
}
