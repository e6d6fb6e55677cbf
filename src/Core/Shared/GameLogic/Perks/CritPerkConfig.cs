/*
 * Perk config that adds CritPercent, a complex float whose base value starts at 2 for new assets.
 */
using Core.Shared.ComplexValue;
using UnityEngine;

namespace Core.Shared.GameLogic.Perks
{
    [CreateAssetMenu(fileName = "CritPerkConfig", menuName = "Configs/Perks/CritPerkConfig")]
    [System.Serializable]
    public class CritPerkConfig : BasePerkConfig
    {
        public ComplexFloatData CritPercent = new ComplexFloatData { BaseValue = 2f };
    }
}
