/*
 * Asset for the long-range trace visual part. It adds a trace prefab to the shared trace settings,
 * and Create builds a GunLongRangeTracesController from this asset and the gun's visual object.
 */
using UnityEngine;
using Core.Visual.Guns;
using Core.Visual.Guns.GunTraces;

namespace Core.GameLogic.Guns
{
    [CreateAssetMenu(fileName = "GunTracesControllerConfig", menuName = "Configs/GunsConfigs/GunTracesControllerConfig", order = 0)]
    [System.Serializable]
    public class GunLongRangeTracesControllerConfig : GunTracesControllerBaseConfig
    {
        [Header("Трейсы будут спавниться от точки(внутри визуала оружия) с именем TracesSpawnPoint")]
        [Tooltip("Трейсы будут спавниться от точки(внутри визуала оружия) с именем TracesSpawnPoint")]
        [SerializeField] public GameObject TracePrefab;

        public override GunVisualPartBase Create(GunVisualObject gun)
        {
            return new GunLongRangeTracesController(this, gun);
        }
    }
}
