/*
 * Asset holding an array of prefab GameObjects for networked objects, created from the
 * Configs/OtherConfigs menu.
 */
using UnityEngine;

namespace Core.Shared.GameLogic.Configs
{
    [CreateAssetMenu(fileName = "NetworkObjectPrefabsConfig", menuName = "Configs/OtherConfigs/NetworkObjectPrefabsConfig")]
    [System.Serializable]
    public class NetworkObjectPrefabsConfig : ScriptableObject
    {
        [SerializeField]
        public GameObject[] NetworkObjectsPrefabs;
    }
}
