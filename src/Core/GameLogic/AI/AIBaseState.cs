/*
 * Defines the contract for AIStateMachine states and a base class that reads its transition
 * settings from a typed config. Entry needs a controlled unit plus the subclass check. Leaving
 * hands control back to the machine. Forced entry is refused unless a subclass overrides it.
 */
using System.Collections.Generic;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.GameObjects;

namespace Core.GameLogic.AI
{
    public interface IAIState
    {
        List<IAIState> TransitionStates { get; set; }
        bool IsStartState { get; set; }
        IGameObject ControlledUnit { get; }
        StateLogic StateLogic { get; }
        StateType TransitionStateType { get; }
        bool ResetMachineOnChangingUnit { get; }

        void Initialize<T>(T stateConfig) where T : AIStateConfig;
        void ConfigureWithStateMachine(AIStateMachine stateMachine);
        bool CanEnter();
        bool CanEnterForcefully(object[] elements);
        void Enter();
        void Exit();
        void Release();
        void Execute(float delaySinceLastExecute);
    }

    public abstract class AIBaseState<TStateConfig> : IAIState
        where TStateConfig : AIStateConfig
    {
        protected TStateConfig Config;
        protected AIStateMachine StateMachine;

        public List<IAIState> TransitionStates { get; set; }
        public bool IsStartState { get; set; }

        protected IGameObject Owner => StateMachine == null ? null : StateMachine.Owner;

        public IGameObject ControlledUnit => StateMachine == null ? null : StateMachine.ControlledUnit;
        /// <summary>
        /// These three read Config directly, so Initialize must have run with a config of the
        /// matching type.
        /// </summary>
        public virtual StateType TransitionStateType => Config.TransitionStateType;
        public StateLogic StateLogic => Config.StateLogic;
        public bool ResetMachineOnChangingUnit => Config.ResetMachineOnChangingUnit;

        public void Initialize<TState>(TState stateConfig) where TState : AIStateConfig
        {
            Config = stateConfig as TStateConfig;
        }

        /// <summary>
        /// With no controlled unit this logs an error and returns false without calling
        /// CanEnterSpecific.
        /// </summary>
        public bool CanEnter()
        {
            var result = ControlledUnit != null;
            if (!result)
            {
                Debug.LogError("AI control aspect wasn't provided to configure state machine");
            }

            return result && CanEnterSpecific();
        }

        public abstract void Enter();

        /// <summary>
        /// Delegates to the machine, which resumes the previous stacked state or else falls back to
        /// a transition or the initial state.
        /// </summary>
        public void Exit()
        {
            if (StateMachine == null)
                return;
            StateMachine.ExitCurrentState();
        }

        public virtual void Release()
        {
        }

        /// <summary>
        /// Subscribes ReinitializeElements to the respawn aspect's unit-created event when the
        /// controlled unit has that aspect; with no unit or no aspect, nothing is subscribed.
        /// </summary>
        public virtual void ConfigureWithStateMachine(AIStateMachine stateMachine)
        {
            StateMachine = stateMachine;
            var healthAspect = ControlledUnit?.GetActiveAspect<IUnitRespawnControlAspect>();
            if (healthAspect != null)
            {
                healthAspect.OnUnitCreated += ReinitializeElements;
            }
        }

        /// <summary>
        /// It only unsubscribes itself, so each subscription made in ConfigureWithStateMachine
        /// handles at most one OnUnitCreated event.
        /// </summary>
        private void ReinitializeElements()
        {
            var healthAspect = ControlledUnit?.GetActiveAspect<IUnitRespawnControlAspect>();
            if (healthAspect != null)
            {
                healthAspect.OnUnitCreated -= ReinitializeElements;
            }
        }

        protected virtual bool CanEnterSpecific()
        {
            return true;
        }

        public abstract void Execute(float delaySinceLastExecute);

        /// <summary>
        /// Returning false keeps the state out of ForceEnterNextState unless a subclass accepts the
        /// elements.
        /// </summary>
        public virtual bool CanEnterForcefully(object[] elements)
        {
            return false;
        }
    }
}
