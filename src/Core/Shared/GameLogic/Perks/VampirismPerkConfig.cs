/*
 * Perk config that adds HealPercent, a complex float whose base value starts at 0.1 for new
 * assets.
 */
using Core.Shared.ComplexValue;
using UnityEngine;

namespace Core.Shared.GameLogic.Perks
{
    [CreateAssetMenu(fileName = "VampirismPerkConfig", menuName = "Configs/Perks/VampirismPerkConfig")]
    [System.Serializable]
    public class VampirismPerkConfig : BasePerkConfig
    {
        public ComplexFloatData HealPercent = new ComplexFloatData { BaseValue = 0.1f };
    }
}
