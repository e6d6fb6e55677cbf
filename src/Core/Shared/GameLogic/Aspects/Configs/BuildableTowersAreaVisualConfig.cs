/*
 * Visual settings asset that binds IVisualAspect to BuildableTowersAreaVisualAspect and supplies
 * the mesh and material used to draw the area.
 */
using System;
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    [Serializable]
    [CreateAssetMenu(fileName = "BuildableTowersAreaVisual", menuName = "Configs/AspectConfigs/VisualAspectConfigs/BuildableTowersAreaVisual", order = 4)]
    public class BuildableTowersAreaVisualConfig : AspectConfigBase<IVisualAspect, BuildableTowersAreaVisualAspect>
    {
        public Mesh AreaMesh;
        
        public Material AreaMaterial;
    }
}
