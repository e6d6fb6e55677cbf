/*
 * Relation filter between teams; Both is 0, so it is the default.
 */
using System;

namespace Core.Shared.GameLogic.GameModes
{
    [Serializable]
    public enum TeamRelations
    {
        Both = 0,
        Allied,
        Enemy,
        Unknown
    }
}
