using System.Collections.Generic;
using UnityEngine;

namespace Core.Configs
{
    /// <summary>
    /// Config asset whose values are server variables of the current staging.
    /// </summary>
    public abstract class StagingGameData : ScriptableObject
    {
        public abstract Dictionary<string, object> GetServerVariables();
    }
}
