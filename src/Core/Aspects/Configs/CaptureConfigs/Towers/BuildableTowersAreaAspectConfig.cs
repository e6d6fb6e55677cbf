/*
 * Settings asset that binds IBuildableObjectAspect to BuildableTowersAreaAspect and holds the cell
 * grid size, a size factor and a ray length, with defaults set in its constructor.
 */
using System;
using Core.Shared.GameLogic.Aspects.BuildableObjects;
using Core.Shared.GameLogic.Aspects.BuildableObjects.Towers;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Aspects.Configs.CaptureConfigs.Towers
{
    [Serializable]
    [CreateAssetMenu(fileName = "BuildableTowersAreaAspect", menuName = "Configs/AspectConfigs/BuildableAreas/BuildableTowersAreaAspect")]
    public class BuildableTowersAreaAspectConfig : AspectConfigBase<IBuildableObjectAspect,BuildableTowersAreaAspect>
    {
        /// <summary>
        /// Unity runs this constructor when it creates the object, before any serialized values are
        /// written over these fields, so these are defaults only.
        /// </summary>
        public BuildableTowersAreaAspectConfig()
        {
            // The Vector3 is converted implicitly to the Vector2 field, which drops z; z is 0
            // here, so CellSize is (6, 6).
            CellSize = new Vector3(6f, 6f);
            // 1 / 2.54 is about 0.3937, and the trailing multiply by 1 leaves it unchanged.
            CellSizeMofificator = 1f / 2.54f * 1f;
            RayLenght = 10f;
        }

        public Vector2 CellSize;
        public float CellSizeMofificator;
        public float RayLenght;
    }
}
