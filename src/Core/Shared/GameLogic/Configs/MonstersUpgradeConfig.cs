/*
 * Empty ScriptableObject asset type that can be created from the editor menu. It has no fields or
 * behaviour of its own.
 */
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Shared.GameLogic.Configs
{
    [CreateAssetMenu(fileName = "MonstersUpgradeConfig", menuName = "Configs/OtherConfigs/MonstersUpgradeConfig")]
    [System.Serializable]
    public class MonstersUpgradeConfig : ScriptableObject
    {
    }
}
