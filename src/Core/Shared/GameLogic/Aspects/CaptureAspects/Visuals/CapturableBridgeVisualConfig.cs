/*
 * Editor asset type, created from the Configs/AspectConfigs menu, whose generic base pairs the
 * IUIVisualAspect role with CapturableBridgeUIVisualAspect; it adds no fields of its own.
 */
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.CaptureAspects.Visuals
{
    [CreateAssetMenu(
        fileName = "CapturableBridgeVisual",
        menuName = "Configs/AspectConfigs/VisualAspectConfigs/CapturableBridgeVisual",
        order = 2)]
    [System.Serializable]
    public class CapturableBridgeVisualConfig
        : AspectConfigBase<IUIVisualAspect, CapturableBridgeUIVisualAspect> { }
}
