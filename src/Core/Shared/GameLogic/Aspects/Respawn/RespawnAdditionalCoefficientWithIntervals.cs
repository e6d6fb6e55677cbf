/*
 * Respawn coefficient base that adds a serialized array of RespawnInterval values for subclasses
 * to read.
 */
using Core.Shared.GameLogic.Aspects.Respawn;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Respawn
{
    public class RespawnAdditionalCoefficientWithIntervals : UserRespawnAdditiveCoefficient
    {
        [SerializeField]
        protected RespawnInterval[] intervals;
    }
}
