/*
 * Config tying IGunVisualAspect to GunVisualAspect with no fields of its own.
 */
using Core.GameLogic.Aspects;
using UnityEngine;


namespace Core.Shared.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "GunVisualAspect", menuName = "Configs/AspectConfigs/VisualAspectConfigs/GunVisualAspect")]
    [System.Serializable]
    public class GunVisualAspectConfig : AspectConfigBase<IGunVisualAspect, GunVisualAspect>
    {
    }
}
