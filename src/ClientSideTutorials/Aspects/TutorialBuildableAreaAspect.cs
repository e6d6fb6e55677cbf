/*
 * Gives an IBuildableAreaAspect that has fixed answers. It exposes its serialized collider as the
 * area collider, finds no node at any intersection, accepts placement on every node for every
 * team, and ignores changes to occupied nodes and mesh colours.
 */
using System.Collections.Generic;
using Core;
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.BuildableObjects;
using UnityEngine;

namespace ClientSideTutorials.Aspects
{
    public class TutorialBuildableAreaAspect : BaseAspect, IBuildableAreaAspect
    {
        [SerializeField]
        private Collider selfCollider = null;

        public override void Release()
        {
        }

        /// <summary>
        /// Nodes, OccupiedNodesIndexes and TeamAspect are getter-only and never assigned, so they
        /// stay null.
        /// </summary>
        public IBuildableNode[] Nodes { get; }
        public Collider AreaCollider => selfCollider;
        public IBuildableNode GetNodeByIntersection(Vector3 intersectionPosition)
        {
            return null;
        }

        public int Index { get; set; }

        public List<int> OccupiedNodesIndexes { get; }

        public void AddOccupiedNode(int nodeIndex)
        {
        }

        public void RemoveOccupiedNode(int nodeIndex)
        {
        }

        /// <summary>
        /// Placement is never refused here, whatever the node index or team.
        /// </summary>
        public bool IsAblePlaceOnNode(int nodeIndex, Team placerTeam)
        {
            return true;
        }

        public ITeamAspect TeamAspect { get; }

        public void UpdateMeshColor(Team drawableTeam, bool isVisible)
        {
        }
    }
}
