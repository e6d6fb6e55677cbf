/*
 * Runs a stack-based AI state machine for one AI control aspect. Initialize builds the async and
 * regular states from config, StartProcessingAI enters the current state, and ProcessStates then
 * ticks them and periodically looks for a transition. Each transition pushes the state it leaves
 * onto a stack, and ExitCurrentState pops back to it. Initialize must come first, since it creates
 * the stack and sets the aspect behind Owner.
 */
using System;
using System.Collections.Generic;
using Core.GameLogic.AI;
using Core.Shared.GameLogic.Aspects.ControlAspects;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;
using Core.Shared.GameLogic.Aspects;
using Random = UnityEngine.Random;

namespace Core.GameLogic.AI
{
    public partial class AIStateMachine
    {
        public const string ControlledUnitKey = "ControlledUnit";
        public const string TargetUnitKey = "TargetUnit";
        /// <summary>
        /// Keyed by each config's GetObjectType, so two configs of the same type leave only the
        /// later state here.
        /// </summary>
        private readonly Dictionary<Type, IAIState> aiStates = new Dictionary<Type, IAIState>();
        private readonly List<IAIAsyncState> extraAsyncStates = new List<IAIAsyncState>();
        /// <summary>
        /// The last state marked initial in InitializeAIStates; ExitCurrentState falls back to it
        /// when nothing else can be entered.
        /// </summary>
        private IAIState initialState;

        private float checkNewStateInterval;
        private Stack<IAIState> statesHierarchy;

        private IAIState currentState;
        /// <summary>
        /// Counts down and is reset to checkNewStateInterval whenever a transition check runs.
        /// </summary>
        private float currentStateUpdateTime;
        private AIControlAspect aiControlAspect;
        private IGameObject controlledUnit;

        public float CheckNewStateInterval => checkNewStateInterval;

        public IAIState CurrentState => currentState;

        public StateLogic StateLogic => currentState.StateLogic;

        public List<IAIAsyncState> GetAsyncStates => extraAsyncStates;

        public IGameObject ControlledUnit
        {
            get { return controlledUnit; }
            // Setting the same unit does nothing. A swap between two non-null units resets only if
            // the current state asks for it, while any change to or from null always resets. For
            // example, A to B with ResetMachineOnChangingUnit false keeps the current state; a
            // current state must exist.
            set
            {
                if (controlledUnit == value)
                {
                    return;
                }

                var lastControlledUnit = controlledUnit;
                controlledUnit = value;

                if (currentState.ResetMachineOnChangingUnit
                    || controlledUnit == null || lastControlledUnit == null)
                {
                    // ResetStateMachine selects the start state but does not call Enter on it.
                    ResetStateMachine();
                }
            }
        }

        public IGameObject Owner => aiControlAspect.Owner;

        public void Initialize(
            AIDifficulty aiDifficulty,
            AIControlAspect aiAspect,
            float stateUpdateTime,
            List<AIControllerStateInfoContainer> statesInfo,
            List<AIAsyncStateConfig> asyncStateConfigs)
        {
            statesHierarchy = new Stack<IAIState>();
            checkNewStateInterval = stateUpdateTime;
            currentStateUpdateTime = stateUpdateTime;
            aiControlAspect = aiAspect;
            InitializeAIAsyncStates(aiDifficulty, asyncStateConfigs);
            InitializeAIStates(statesInfo);
        }

        public void StartProcessingAI()
        {
            currentState.Enter();
        }

        public void ProcessStates(float lastExecuteInterval)
        {
            foreach (var asyncState in extraAsyncStates)
            {
                asyncState.Execute(lastExecuteInterval);
            }

            currentState.Execute(lastExecuteInterval);
            // The countdown uses Time.deltaTime, not lastExecuteInterval. With a 0.5 interval at
            // 60 frames per second, a check runs about every 30 frames, and the counter restarts
            // at the full interval without carrying over the overshoot.
            currentStateUpdateTime -= Time.deltaTime;

            if (currentStateUpdateTime < 0)
            {
                currentStateUpdateTime = checkNewStateInterval;
                TryEnterNewState();
            }
        }

        /// <summary>
        /// Releases every stacked state and the current one, then makes the last start-flagged
        /// state in dictionary order current without entering it.
        /// </summary>
        public void ResetStateMachine()
        {
            foreach (var state in statesHierarchy)
            {
                state.Release();
            }

            statesHierarchy.Clear();

            if (currentState != null)
                currentState.Release();

            foreach (var state in aiStates.Values)
            {
                if (state.IsStartState)
                {
                    currentState = state;
                }
            }
        }

        /// <summary>
        /// With an empty stack, a possible transition wins; otherwise the current state is released
        /// and the initial state is entered again, even if it is already current. Otherwise the
        /// popped state resumes if it can enter, or else it is dropped and the next one down is
        /// tried.
        /// </summary>
        public void ExitCurrentState()
        {
            if (statesHierarchy.Count == 0)
            {
                if (!TryEnterNewState())
                {
                    currentState.Release();
                    currentState = initialState;
                    currentState.Enter();
                }

                return;
            }

            var newState = statesHierarchy.Pop();
            if (newState.CanEnter())
            {
                currentState.Release();
                currentState = newState;
                currentState.Enter();
            }
            else
            {
                ExitCurrentState();
            }
        }

        private void InitializeAIStates(List<AIControllerStateInfoContainer> statesInfo)
        {
            aiStates.Clear();
            foreach (var stateInfo in statesInfo)
            {
                var newState = stateInfo.aiState.Create(aiControlAspect.Owner);
                newState.IsStartState = stateInfo.isInitial;
                newState.ConfigureWithStateMachine(this);

                aiStates[stateInfo.aiState.GetObjectType()] = newState;

                if (newState.IsStartState)
                {
                    currentState = newState;
                    initialState = newState;
                }
            }

            // Transitions are resolved in a second pass so that a state can point to any other
            // state, wherever it sits in statesInfo.
            foreach (var stateInfo in statesInfo)
            {
                var aiState = aiStates[stateInfo.aiState.GetObjectType()];

                aiState.TransitionStates = TransitionsFromAIStateInfo(stateInfo);
            }
        }

        private List<IAIState> TransitionsFromAIStateInfo(AIControllerStateInfoContainer stateInfo)
        {
            var results = new List<IAIState>();

            // Types with no created state are logged and skipped; the kept order is the order in
            // which transitions are tested.
            foreach (var stateTransition in stateInfo.stateTransitions)
            {
                var type = stateTransition.GetObjectType();

                if (aiStates.ContainsKey(type))
                {
                    results.Add(aiStates[type]);
                }
                else
                {
                    Debug.LogError($"Can't find transition to AI state with type {stateTransition.GetObjectType()}");
                }
            }

            return results;
        }

        private void InitializeAIAsyncStates(AIDifficulty aiDifficulty, List<AIAsyncStateConfig> asyncStateConfigs)
        {
            // Appends to extraAsyncStates without clearing it.
            foreach (var config in asyncStateConfigs)
            {
                var newState = config.Create(aiControlAspect.Owner);
                newState.Configure(this, aiDifficulty);
                extraAsyncStates.Add(newState);
            }
        }

        private bool TryEnterNewState()
        {
            // Takes the first listed state that is not force-only and can enter. The current state
            // is released and pushed so ExitCurrentState can return to it. Returns false, changing
            // nothing, when none qualifies.
            foreach (var aiState in currentState.TransitionStates)
            {
                if (aiState.TransitionStateType == StateType.OnlyForceTransitions || !aiState.CanEnter())
                    continue;
                currentState.Release();
                statesHierarchy.Push(currentState);
                currentState = aiState;
                aiState.Enter();
                return true;
            }

            return false;
        }

        public bool ForceEnterNextState(object[] elements)
        {
            // Mirrors TryEnterNewState for forced entry, skipping states limited to ordinary
            // transitions and states that refuse the given elements.
            foreach (var aiState in currentState.TransitionStates)
            {
                if (aiState.TransitionStateType == StateType.OnlyTransitionsFromStates ||
                    !aiState.CanEnterForcefully(elements))
                    continue;
                currentState.Release();
                statesHierarchy.Push(currentState);
                currentState = aiState;
                aiState.Enter();
                return true;
            }


            return false;
        }
    }
}
