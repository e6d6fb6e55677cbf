/*
 * Record for one grid cell, filled once through Initialize by the area's node generation: whether
 * the ray hit the area, the cell centre (at surface height on a hit), its flat index and the area
 * it belongs to.
 */
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.BuildableObjects.Towers
{
    public class TowerNode : IBuildableNode
    {
        public bool IsExists { get; private set; }

        public Vector3 Position { get; private set; }

        /// <summary>
        /// Flat grid index, which is also the value stored in the area's occupied-node list.
        /// </summary>
        public int Index { get; private set; }

        public IBuildableAreaAspect CreatableArea { get; private set; }

        public void Initialize(bool isExist, Vector3 position, int index, IBuildableAreaAspect creatableArea)
        {
            IsExists = isExist;
            Position = position;
            Index = index;

            CreatableArea = creatableArea;
        }
    }
}
