/*
 * A scene component holding a bot tower area's Inspector settings (team, capturable point, grid
 * size in cells) and runtime slots for an area aspect and an index list. BuildableAreaWithIndexes
 * pairs such an aspect with indexes.
 */
using Core.Shared.GameLogic.Aspects.BuildableObjects;
using Core.Shared.GameLogic.Aspects.BuildableObjects.Towers;
using Core.Shared.GameLogic.Aspects.CaptureAspects;
using Core.Shared.GameLogic.Behaviours;
using Core.Shared.GameLogic.Data;
using Core.Shared.GameLogic.GameObjects;
using System.Collections.Generic;
using UnityEngine;

namespace Core.GameLogic.AI
{
    public class BotsSpawnTowerArea : MonoBehaviour
    {
        [SerializeField] public Team Team;
        [SerializeField] public CapturablePointAspect Point;
        [SerializeField] public uint XCells;
        [SerializeField] public uint YCells;

        private const float CELL_WIDTH = 2.4f;

        [HideInInspector] public BuildableTowersAreaAspect AreaAspect;
        [HideInInspector] public List<int> Indexes = new List<int>();
    }

    public class BuildableAreaWithIndexes
    {
        public BuildableTowersAreaAspect Area;
        public List<int> Indexes;

        /// <summary>
        /// Keeps the given list reference rather than a copy, so later edits made through the
        /// caller's list show here too.
        /// </summary>
        public BuildableAreaWithIndexes(BuildableTowersAreaAspect area, List<int> indexes)
        {
            Area = area;
            Indexes = indexes;
        }
    }
}
