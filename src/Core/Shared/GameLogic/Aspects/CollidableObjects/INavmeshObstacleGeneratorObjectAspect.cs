/*
 * Uses the same boolean state and change callback as the collidable aspect, but is built around a
 * NavMeshObstacle that callers can also replace.
 */
namespace Core.Shared.GameLogic.Aspects.CollidableObjects
{
    using System;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Networking;

    using global::Core.Shared.GameLogic.GameObjects   ;
    

    public interface INavmeshObstacleGeneratorObjectAspect : IAspect, global::Core.GameLogic.IReleasable
    {
        Boolean State { get; }    
        Action<Boolean> OnStateChanged { get; set; }

        NavMeshObstacle NavMeshObstacle { get; set; }
    }
}
