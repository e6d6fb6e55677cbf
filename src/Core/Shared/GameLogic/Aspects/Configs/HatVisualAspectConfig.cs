/*
 * Config tying IHatVisualAspect to HatVisualAspect with no fields of its own.
 */
using Core.GameLogic.Aspects;
using UnityEngine;


namespace Core.Shared.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "HatVisualAspect", menuName = "Configs/AspectConfigs/VisualAspectConfigs/HatVisualAspect")]
    [System.Serializable]
    public class HatVisualAspectConfig : AspectConfigBase<IHatVisualAspect, HatVisualAspect>
    {
    }
}
