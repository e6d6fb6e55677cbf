/*
 * Asset listing extra meshes to attach to a gun visual. Each entry pairs a prefab with an optional
 * bone name, and Create hands the whole asset to a new GunMeshPart for the given gun.
 */
using Core.Visual.Guns;
using Core.Visual.Guns.GunMuzzleFlash;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    [CreateAssetMenu(fileName = "GunMeshPartConfig", menuName = "Configs/GunsConfigs/GunMeshPartConfig", order = 0)]
    [System.Serializable]
    public class GunMeshPartConfig : GunVisualPartBaseConfig
    {
        [System.Serializable]
        public struct MeshOptions
        {
            [SerializeField]
            [Tooltip("Префаб который надо отобразить.")]
            public GameObject MeshPrefab;

            [SerializeField]
            [Tooltip("Имя кости. Если пусто - будет использовано по умолчанию.")]
            public string RootName;
        }
        
        [SerializeField] public MeshOptions[] PartsForCreate;

        public override GunVisualPartBase Create(GunVisualObject gun)
        {
            return new GunMeshPart(gun, this);
        }
    }
}
