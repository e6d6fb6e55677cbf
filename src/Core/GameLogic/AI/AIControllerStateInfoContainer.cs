using System;
using System.Collections.Generic;

namespace Core.GameLogic.AI
{
    /// <summary>
    /// One state of an AI controller as set in the editor: the state, whether the machine starts
    /// in it, and the states it may pass to.
    /// </summary>
    [Serializable]
    public class AIControllerStateInfoContainer
    {
        public AIStateConfig aiState;

        public bool isInitial;

        public List<AIStateConfig> stateTransitions = new List<AIStateConfig>();
    }
}
