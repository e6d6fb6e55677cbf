/*
 * Which owner direction to use; the names match three members of CreateObjectPositionType.
 */
using System;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    public enum ObjectDirectionType
    {
        OwnerMovingDirection,
        OwnerFireDirection,
        OwnerSkillTargetDirection
    }
}
