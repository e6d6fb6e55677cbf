/*
 * Maps object configs to local offsets and turns the chosen offset into a world point. GetOffcet
 * picks the offset for a unit's GameObjectConfig, falling back to DefaultOffset. CalculateOffcet
 * rotates that offset to face a given direction and adds the unit's position.
 */
using System;
using System.Linq;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.Aspects.Configs.TargetingSystem
{
    [CreateAssetMenu(fileName = "PersonalOffsetConfig", menuName = "Configs/GunsConfigs/PersonalOffsetConfig", order = 1)]
    [Serializable]
    public partial class PersonalOffsetConfig : UnionConfig
    {
        public TypedOffset[] ObjectOffsets = new TypedOffset[0];
        
        /// <summary>
        /// Offset used for the objects made from any of ObjectConfigs.
        /// </summary>
        [System.Serializable]
        public class TypedOffset
        {
            public GameObjectConfig[] ObjectConfigs = new GameObjectConfig[0];
            public Vector3 Offset;
        }
        

        public Vector3 DefaultOffset;

        /// <summary>
        /// Example: a unit at (5,0,5) with offset (0,1,2) and direction (1,0,0). LookRotation maps
        /// local z to world x, so the offset becomes (2,1,0) and the result is (7,1,5).
        /// </summary>
        public Vector3 CalculateOffcet(IGameObject unit, Vector3 direction)
        {
            return unit.Position + Quaternion.LookRotation(direction) * GetOffcet(unit);
        }

        public Vector3 GetOffcet(IGameObject unit)
        {
            // A null unit yields a null config, which returns DefaultOffset.
            return GetOffcet(unit?.GameObjectConfig);
        }

        public Vector3 GetOffcet(GameObjectConfig objectConfig)
        {
            if (objectConfig == null)
            {
                return DefaultOffset;
            }

            // Entries are checked in array order, and the first whose ObjectConfigs contains the
            // config wins. A config listed in two entries gets the earlier offset. Entries with a
            // null list are skipped.
            foreach (var typedOffcet in ObjectOffsets)
            {
                if (typedOffcet.ObjectConfigs == null)
                {
                    continue;
                }
                if (typedOffcet.ObjectConfigs.Contains(objectConfig))
                {
                    return typedOffcet.Offset;
                }
            }

            return DefaultOffset;
        }
    }
}
