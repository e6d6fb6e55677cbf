/*
 * Editor asset config binding the IVisualAspect role to CapturablePointVisualAspect, adding a
 * resource name string and a TeamColors array that are set in the inspector.
 */
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.Visuals;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.CaptureAspects.Visuals
{
    [CreateAssetMenu(
        fileName = "CapturablePointVisual",
        menuName = "Configs/AspectConfigs/VisualAspectConfigs/CapturablePointVisual",
        order = 1)]
    [System.Serializable]
    public class CapturablePointVisualConfig
        : AspectConfigBase<IVisualAspect, CapturablePointVisualAspect>
    {
        public string ResourceName;

        public TeamColors[] TeamColors;
    }
}
