/*
 * Walks a unit toward a shared static target transform until it is within MIN_DISTANCE.
 * CanEnterSpecific admits the state only when that target exists and is farther than the minimum.
 * Enter, and then Execute whenever its countdown runs out, calls ProceedLogic. ProceedLogic either
 * exits or re-issues the destination, so a moving target keeps being followed.
 */
using UnityEngine;
using Core.GameLogic.AI;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.FireAspects;
using Core.Shared.GameLogic.GameObjects;
using Core.Shared.TargetingSystem;

namespace ClientSideTutorials.Scripts.StateMachine.AI
{
   public class ColonelMoveToPointAIState : AIBaseState<ColonelMoveToPointAIStateConfig>
{
    private const float MIN_DISTANCE = 2.5f;
    private const float STATE_DELAY = 1;
    private float currentStateDelay;
    /// <summary>
    /// Static, so one assigned target is shared by every instance of this state. Null blocks entry
    /// and makes a running state exit.
    /// </summary>
    public static Transform TargetTransform;

    private float lastEnterStateTime;

    protected override bool CanEnterSpecific()
    {
        if (TargetTransform == null)
        {
            return false;
        }

        var distance = Vector3.Distance(TargetTransform.position, ControlledUnit.Position);
        return distance > MIN_DISTANCE;
    }

    public override void Enter()
    {
        ProceedLogic();
    }

    public override void Execute(float delaySinceLastExecute)
    {
        if (TargetTransform == null)
        {
            Exit();
            return;
        }
        // Counts down with frame time, so the destination is refreshed about once per STATE_DELAY
        // seconds rather than on every execution.
        currentStateDelay -= Time.deltaTime;
        if (currentStateDelay <= 0)
        {
            ProceedLogic();
        }
    }

    void ProceedLogic()
    {
        // Resets the countdown first. For example, at distance 10 the unit is sent to the target
        // and at 2 it exits. A distance of exactly 2.5 fails the entry check but still re-issues
        // the destination here.
        currentStateDelay = STATE_DELAY;
        var distance = Vector3.Distance(TargetTransform.position, ControlledUnit.Position);
        if (distance < MIN_DISTANCE)
        {
            Exit();
        }
        else
        {
            ControlledUnit.GetActiveAspect<IMovableAspect>().SetDestination(TargetTransform.position, false);
        }
    }
}

[CreateAssetMenu(menuName = "Configs/AI/Tutorial/ColonelMoveToPointAIStateConfig",
        fileName = "ColonelMoveToPointAIStateConfig")]
    [System.Serializable]
    public class ColonelMoveToPointAIStateConfig : AIStateConfig
    {
        public override IAIState Create(IGameObject owner)
        {
            var state = new ColonelMoveToPointAIState();
            state.Initialize(this);
            return state;
        }

        public override System.Type GetObjectType()
        {
            return typeof(ColonelMoveToPointAIState);
        }
    }
}
