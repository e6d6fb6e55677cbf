/*
 * Contract for a buildable area. It owns an array of nodes and a collider, tracks which node
 * indexes are occupied, maps an intersection point to a node, and checks whether a given team may
 * place something on a node index. It also exposes its team aspect and recolours its mesh for a
 * team and visibility.
 */
namespace Core.Shared.GameLogic.Aspects.BuildableObjects
{
    using Core.Shared.GameLogic.Aspects.Configs;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

    using global::Core.Shared.GameLogic.GameObjects   ;

    public interface IBuildableAreaAspect : IAspect, global::Core.GameLogic.IReleasable
    {
        IBuildableNode[] Nodes { get; }

        Collider AreaCollider { get; }

        int Index { get; set; }

        List<int> OccupiedNodesIndexes { get; }

        /// <summary>
        /// Add and remove take node indexes, the same values that are listed in
        /// OccupiedNodesIndexes.
        /// </summary>
        void AddOccupiedNode(int nodeIndex);
        void RemoveOccupiedNode(int nodeIndex);

        /// <summary>
        /// The node at the point where a ray meets the area, or null.
        /// </summary>
        IBuildableNode GetNodeByIntersection(Vector3 intersectionPosition);

        bool IsAblePlaceOnNode(int nodeIndex, Team placerTeam);

        ITeamAspect TeamAspect { get; }

        void UpdateMeshColor(Team drawableTeam, bool isVisible);
    }
}
