/*
 * Asset type with a Create menu entry and no fields of its own.
 */
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Respawn;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Shared.GameLogic.Configs
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "RespawnSettingsConfig", menuName = "Configs/OtherConfigs/RespawnSettingsConfig")]
    public class RespawnSettingsConfig: ScriptableObject
    {
        
    }
}
