/*
 * Perk config that adds one float, ImpulseDistance, which defaults to zero on new assets.
 */
using UnityEngine;

namespace Core.Shared.GameLogic.Perks
{
    [CreateAssetMenu(fileName = "ImpulsePerkConfig", menuName = "Configs/Perks/ImpulsePerkConfig")]
    [System.Serializable]
    public class ImpulsePerkConfig : BasePerkConfig
    {
        public float ImpulseDistance;
    }
}
