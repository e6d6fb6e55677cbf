/*
 * Editor asset type, created from the Configs/AspectConfigs menu, whose generic base pairs the
 * IUIVisualAspect role with CapturableWaterBottleUIVisualAspect; it declares no extra fields.
 */
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.CaptureAspects.Visuals
{
    [CreateAssetMenu(
        fileName = "CapturableWaterBottleVisual",
        menuName = "Configs/AspectConfigs/VisualAspectConfigs/CapturableWaterBottleVisual",
        order = 2)]
    [System.Serializable]
    public class CapturableWaterBottleVisualConfig
        : AspectConfigBase<IUIVisualAspect, CapturableWaterBottleUIVisualAspect> { }
}
