/*
 * Config asset, creatable from the Unity asset menu, that describes one overlay effect: a texture
 * map, a tint color, a two-axis scroll speed, a fade amount and two transparency values. It holds
 * data only and defines no behavior.
 */
using System;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.Shared.Visual.Particles
{
    [Serializable]
    [CreateAssetMenu(fileName = "EffectOptionConfig", menuName = "Configs/EffectOption/EffectOptionConfig")]
    [SerializeConfigInfo(" Конфиг, где описывается определенный эффект для наложения")]
    public class EffectOptionConfig : UnionConfig
    {
        [SerializeField, UsedImplicitly]
        public Texture EffectMap;
        
        [SerializeField, UsedImplicitly] 
        public Color EffectColor;

        /// <summary>
        /// These field initializers apply only to newly created assets. Values already serialized
        /// in an asset override them.
        /// </summary>
        [SerializeField, UsedImplicitly]
        public Vector2 EffectSpeed = Vector2.one;

        [SerializeField, UsedImplicitly] 
        public float EffectFade = 0.7f;
        
        [SerializeField, UsedImplicitly] 
        public float Transparent = 1f;
        
        [SerializeField, UsedImplicitly]
        public float MaskTransparent = 1f;
    }
}
