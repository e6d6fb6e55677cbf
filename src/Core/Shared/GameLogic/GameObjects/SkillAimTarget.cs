/*
 * Three options for the aim target; DoNotTakeIntoAccount is 0 and therefore the default.
 */
using System;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    public enum SkillAimTarget
    {
        DoNotTakeIntoAccount = 0,
        AttentionInAll,
        NotAttentionInTargetPositionByNavMesh
    }
}
