/*
 * Asset type with a Create menu entry that adds nothing to UserRespawnAdditiveCoefficient, so it
 * keeps the base condition check and computation.
 */
using Core.Shared.GameLogic.Aspects.Respawn;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Respawn
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "RespawnByDeathTimeAdditionalCoefficient", menuName = "Configs/RespawnTimesConfigs/RespawnByDeathTimeAdditionalCoefficient")]
    public class RespawnByDeathTimeAdditionalCoefficient: UserRespawnAdditiveCoefficient
    {
    }
}
