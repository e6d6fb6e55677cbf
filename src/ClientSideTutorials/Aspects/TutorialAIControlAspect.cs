/*
 * Drives a tutorial opponent with an AI state machine that is built on first start from the
 * tutorial config at Easy difficulty. Each frame, Update gives the machine the current active unit
 * and advances it by the frame time. A static flag pauses every instance, and both stun and
 * Release reset the machine.
 */
using Core.GameLogic;
using Core.GameLogic.AI;
using Core.GameLogic.GameObjects;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.ControlAspects;
using Core.Shared.GameLogic.Aspects.Configs.AIConfigs;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;
using UnityEngine.Networking;

namespace ClientSideTutorials.Aspects
{
    public class TutorialAIControlAspect : AIControlAspect, ITutorialAIControlAspect
    {
        /// <summary>
        /// Shared by all instances: while false, Update returns before touching any state machine.
        /// </summary>
        public static bool IsMachineActive = true;
        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            return base.OnSerialize(writer, forceAll);
        }

        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            base.OnDeserialize(reader, initialState);
        }

        private AIStateMachine aiStateMachine;

        private void UNetVersion()
        {
        }

        private TutorialAIControlAspectConfig Config => GetConfig<TutorialAIControlAspectConfig>();

        public override void AllAspectsStarted()
        {
            // The machine is built once and reused, so a later AllAspectsStarted only restarts
            // processing.
            if (aiStateMachine == null)
            {
                aiStateMachine = new AIStateMachine();
                aiStateMachine.Initialize(AIDifficulty.Easy, this, Config.AiControlConfig.CurrentStateUpdateTime,
                    Config.AiControlConfig.aiStatesInfoList, Config.AiControlConfig.asyncStatesList);
            }

            aiStateMachine.StartProcessingAI();
        }

        private void Update()
        {
            if (!IsMachineActive)
            {
                return;
            }

            if (aiStateMachine == null)
            {
                return;
            }

            // While stunned, the machine is reset every frame instead of processed, so it begins
            // again once the stun ends.
            if (IsUnderStun.CurrentValue)
            {
                aiStateMachine?.ResetStateMachine();
                return;
            }

            IGameObject GetUnit = GetActiveUnit();

            // A destroyed unit is handed to the machine as null, and no states run until a live
            // unit is active.
            if (GetUnit != null && GetUnit.IsDestroyed)
            {
                GetUnit = null;
            }

            aiStateMachine.ControlledUnit = GetUnit;
            if (GetUnit != null)
            {
                aiStateMachine.ProcessStates(Time.deltaTime);
            }
        }

        public override void Release()
        {
            aiStateMachine?.ResetStateMachine();
        }
    }
}
