/*
 * Asset holding the shared settings of an AI state and creating that state for an owner. By
 * default a state is entered only through ordinary transitions, and changing the controlled unit
 * resets the machine.
 */
using System;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.AI
{
    public abstract class AIStateConfig : ScriptableObject, IConfig<IAIState, IGameObject>
    {
        [SerializeField] public string StateName;
        [SerializeField] public StateLogic StateLogic;
        [SerializeField] public StateType TransitionStateType = StateType.OnlyTransitionsFromStates;
        [SerializeField] public bool ResetMachineOnChangingUnit = true;

        public abstract Type GetObjectType();

        public abstract IAIState Create(IGameObject owner);
    }
}
