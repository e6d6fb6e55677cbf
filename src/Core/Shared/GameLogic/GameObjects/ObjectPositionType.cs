/*
 * Which point of a target to take, including one found through the navmesh.
 */
using System;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    public enum ObjectPositionType
    {
        TargetPosition,
        TargetCenterPosition,
        TargetPositionByNavMesh
    }
}
