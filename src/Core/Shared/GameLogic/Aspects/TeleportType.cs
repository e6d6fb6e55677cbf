namespace Core.Shared.GameLogic.Aspects
{
    using global::Core.Shared.GameLogic.Configures;
using UnityEngine.Networking;
using UnityEngine;

    /// <summary>
    /// Cause of a teleport; values are stored, so keep them fixed.
    /// </summary>
    public enum TeleportType
    {
        /// <summary>
        /// телепортация персонажа, вызванного способностью
        /// </summary>
        BySkill = 0,

        /// <summary>
        /// телепортация персонажа, вызванного из-за внутреннего сбоя
        /// </summary> 
        ByBug = 1,

        ByClientSimulation = 2
    }
}
