/*
 * Asset holding the localization key that BonusMessageAspect resolves through Localization.Get to
 * build its client-side bonus popup text.
 */
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    /// <summary>
    /// Конфиг аспекта, выводящего сообщения о бонусе.
    /// </summary>
    [CreateAssetMenu(fileName = "BonusMessageAspectConfig", menuName = "Configs/AspectConfigs/BonusAspects/BonusMessageAspectConfig")]
    [System.Serializable]
    public class BonusMessageAspectConfig : AspectConfigBase<IBonusMessageAspect, BonusMessageAspect>
    {
        [SerializeField]
        public string LocalizationNameBonus;

    }
}
