/*
 * Config asset, creatable from the Unity asset menu, that holds one sprite for an affector's icon.
 * It adds only that field to UnionConfig.
 */
using System;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Shared.Visual
{
    [Serializable]
    [SerializeConfigInfo("Конфиг иконок для аффекторов")]
    [CreateAssetMenu(fileName = "IconAffectorConfig", menuName = "Configs/Visual/IconAffectorConfig")]
    public class IconAffectorConfig : UnionConfig
    {
        [SerializeField]
        public Sprite IconAffector;
    }
}
