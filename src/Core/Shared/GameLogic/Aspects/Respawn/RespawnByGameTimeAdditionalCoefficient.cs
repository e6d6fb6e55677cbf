/*
 * Asset type with a Create menu entry that inherits the interval array from
 * RespawnAdditionalCoefficientWithIntervals and adds no fields or overrides.
 */
using Core.Shared.GameLogic.Aspects.Respawn;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Respawn
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "RespawnByGameTimeAdditionalCoefficient", menuName = "Configs/RespawnTimesConfigs/RespawnByGameTimeAdditionalCoefficient")]
    public class RespawnByGameTimeAdditionalCoefficient: RespawnAdditionalCoefficientWithIntervals
    {
    }
}
