/*
 * Describes one gun skin: its store id, snatch animation type, mesh prefab, the bone it attaches
 * to, and its visual parts. GunVisualConfig.GetSkin selects skins by comparing against PlayFabId.
 */
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;
using JetBrains.Annotations;
using Shared.Core.PlayerGuns;

namespace Core.GameLogic.Guns
{
    [CreateAssetMenu(fileName = "GunSkinConfig", menuName = "Configs/GunsConfigs/GunSkinConfig", order = 0)]
    [System.Serializable]
    public class GunSkinConfig : UnionConfig, IPlayfabIdConfig
    {
        [SerializeField]
        [UsedImplicitly] protected string playFabId;

        public string PlayFabId => playFabId;

        [SerializeField]
        public GunAnimationSnatchType SnatchType;

        [SerializeField]
        [UsedImplicitly] public GameObject MeshPrefab;

        [Tooltip("Имя кости к которой оружие будет пытаться добавиться.")]
        [SerializeField]
        [UsedImplicitly]
        public string ParentNodeName = "GUN";

        [SerializeField] public GunVisualPartBaseConfig[] GunVisualParts;
    }
}
