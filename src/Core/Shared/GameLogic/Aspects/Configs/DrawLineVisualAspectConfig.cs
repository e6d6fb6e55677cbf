/*
 * Visual settings asset that binds ILineDrawVisualAspect to DrawLineVisualAspect. It holds
 * per-team materials and particle configs, a line height, and two enum choices for texture mapping
 * and width offset.
 */
using System;
using Core.GameLogic.Aspects.GameLogic;
using Core.Shared.Visual.Particles;
using UnityEngine;


namespace Core.Shared.GameLogic.Aspects.Configs
{
    [Serializable]
    [CreateAssetMenu(fileName = "DrawLineVisualAspect", menuName = "Configs/AspectConfigs/VisualAspectConfigs/Other/DrawLineVisualAspect")]
    public class DrawLineVisualAspectConfig : AspectConfigBase<ILineDrawVisualAspect, DrawLineVisualAspect>
    {
        /// <summary>
        /// Unity stores enum fields as their integer values, so changing these explicit numbers (0
        /// and 5 here, 0 and 10 below) would change what existing assets deserialize to.
        /// </summary>
        public enum TextureType : int
        {
            SIMPLE = 0,
            TILE_LENGTH = 5
        }

        public enum OffsetType : int
        {
            VECTOR = 0,
            HORIZONTAL_CENTER = 10
        }

        /// <summary>
        /// The ByTeam arrays hold one entry per team.
        /// </summary>
        public Material[] MaterialByTeam;
        public float LineHieght = 1f;

        public ParticleConfig[] ParticleByTeam;
        public ParticleConfig[] ParticleOnDeathByTeam;

        public TextureType MappingType;
        public OffsetType WidthOffsetType;
    }
}
