/*
 * Defines AI states that run beside the state machine's current state on every tick. The base
 * class keeps the typed config from Initialize and the machine from Configure. ControlledUnit and
 * Owner are read through that machine, so both are null until Configure has run.
 */
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.AI
{
    public interface IAIAsyncState
    {
        void Initialize<T>(T asyncStateConfig) where T : AIAsyncStateConfig;

        void Configure(AIStateMachine stateMachine, AIDifficulty aiDifficulty);
        void Execute(float delaySinceLastExecute);
    }

    public abstract class AIAsyncBaseState<TAsyncStateConfig> : IAIAsyncState
        where TAsyncStateConfig : AIAsyncStateConfig
    {
        protected TAsyncStateConfig Config;
        private AIStateMachine AIStateMachine;

        protected IGameObject ControlledUnit =>
            AIStateMachine == null ? null : AIStateMachine.ControlledUnit;

        protected IGameObject Owner => AIStateMachine == null ? null : AIStateMachine.Owner;

        public virtual void Initialize<T>(T asyncStateConfig) where T : AIAsyncStateConfig
        {
            // A config of another type makes the "as" cast yield null, so Config stays null.
            Config = asyncStateConfig as TAsyncStateConfig;
        }

        public virtual void Configure(AIStateMachine stateMachine, AIDifficulty aiDifficulty)
        {
            AIStateMachine = stateMachine;
        }

        public abstract void Execute(float delaySinceLastExecute);
    }
}
