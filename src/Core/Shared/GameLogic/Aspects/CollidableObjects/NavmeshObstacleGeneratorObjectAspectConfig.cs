/*
 * Config asset, creatable from the editor's Create menu, that holds what
 * NavMeshObstacleGeneratorObjectAspect reads. It covers the shape type, box center and size or
 * capsule radius and height, carving, the starting enabled state, and whether state changes are
 * networked.
 */
using Core.Shared.GameLogic.Aspects.Configs;
using System;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.CollidableObjects
{
    [Serializable]
    [CreateAssetMenu(fileName = "NavmeshObstacleGeneratorObjectAspectConfig", menuName = "Configs/AspectConfigs/CollidableConfigs/NavmeshObstacleGeneratorObjectAspectConfig")]
    public class NavmeshObstacleGeneratorObjectAspectConfig : AspectConfigBase<INavmeshObstacleGeneratorObjectAspect, NavMeshObstacleGeneratorObjectAspect>
    {
        public Vector3 Center;
        public Vector3 Size = Vector3.one;

        /// <summary>
        /// When true, the aspect's State setter stores the value without firing OnStateChanged or
        /// toggling the component.
        /// </summary>
        public bool IsNetworked;
        public CollidersTypes ShapeType;

        [Header("Capsule Collider properties")]
        public float Radius;
        public float Height;

        public bool UseCarve;

        public bool DefaultState = true;
    }
}
