using System;
using System.Collections.Generic;

namespace Core.GameLogic.AI
{
    /// <summary>
    /// What an AI state machine is initialised with: how often the current state is updated, its
    /// states with their transitions, and the states that run beside them.
    /// </summary>
    [Serializable]
    public class AiControlConfig
    {
        public float CurrentStateUpdateTime = 0.2f;

        public List<AIControllerStateInfoContainer> aiStatesInfoList = new List<AIControllerStateInfoContainer>();

        public List<AIAsyncStateConfig> asyncStatesList = new List<AIAsyncStateConfig>();
    }
}
