/*
 * Asset type with a Create menu entry that inherits the interval array from
 * RespawnAdditionalCoefficientWithIntervals and adds no fields or overrides of its own.
 */
using Core.Shared.GameLogic.Aspects.Respawn;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Respawn
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "RespawnByLastDeathTimeAdditionalCoefficient", menuName = "Configs/RespawnTimesConfigs/RespawnByLastDeathTimeAdditionalCoefficient")]
    public class RespawnByLastDeathTimeAdditionalCoefficient: RespawnAdditionalCoefficientWithIntervals
    {
    }
}
