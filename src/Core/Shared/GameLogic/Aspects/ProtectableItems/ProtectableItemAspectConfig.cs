/*
 * Asset type pairing IProtectableItem with ProtectableItemAspect, holding an audio clip and a
 * DamageValue that defaults to 200.
 */
using Core.GameLogic.Aspects.ProtectableItems;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.ProtectableItems
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "ProtectableItemAspectConfig", menuName = "Configs/AspectConfigs/ProtectableItemAspectConfig/ProtectableItemAspectConfig")]
    public class ProtectableItemAspectConfig: AspectConfigBase<IProtectableItem, ProtectableItemAspect>
    {
        public AudioClip Clip;

        public float DamageValue = 200;
        
    }
}
