/*
 * Asset for the hit effects of the to-target AOE gun. It holds one trace prefab, and Create builds
 * a GunToTargetAOEHitEffects for the given gun visual.
 */
using Core.Visual.Guns;
using Core.Visual.Guns.GunHits;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    [CreateAssetMenu(fileName = "GunToTargetAOEHitEffects", menuName = "Configs/GunsConfigs/Hits/GunToTargetAOEHitEffects", order = 0)]
    [System.Serializable]
    public class GunToTargetAOEHitEffectsConfig : GunVisualPartBaseConfig
    {
        [SerializeField] public GameObject TracePrefab;

        public override GunVisualPartBase Create(GunVisualObject gun)
        {
            return new GunToTargetAOEHitEffects(gun, this);
        }
    }
}
