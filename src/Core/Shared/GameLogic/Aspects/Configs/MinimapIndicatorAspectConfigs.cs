/*
 * Three minimap indicator configs that all expose IMinimapIndicatorAspect but build different
 * aspect classes. The camera and ordinary indicators each take a UIMiniMapIndicator prefab, while
 * the static-object one takes only a string ElementId.
 */
using Assets.Scripts.UI.MiniMap.Indicators;
using Core.GameLogic.Aspects;
using JetBrains.Annotations;
using UnityEngine;


namespace Core.Shared.GameLogic.Aspects.Configs
{
    [CreateAssetMenu(fileName = "CameraMinimapIndicatorAspectConfig",
        menuName = "Configs/AspectConfigs/MinimapIndicatorAspectConfigs/CameraMinimapIndicatorAspectConfig")]
    [System.Serializable]
    public class CameraMinimapIndicatorAspectConfig : AspectConfigBase<IMinimapIndicatorAspect, CameraMinimapIndicatorAspect>
    {
        /// <summary>
        /// UsedImplicitly tells JetBrains code analysis not to flag this field as unused, since no
        /// code here assigns it.
        /// </summary>
        [SerializeField]
        [UsedImplicitly]
        public UIMiniMapIndicator indicatorPrefab;
    }

    [CreateAssetMenu(fileName = "MinimapIndicatorAspect",
        menuName = "Configs/AspectConfigs/MinimapIndicatorAspectConfigs/MinimapIndicatorAspect")]
    [System.Serializable]
    public class MinimapIndicatorAspectConfig : AspectConfigBase<IMinimapIndicatorAspect, MinimapIndicatorAspect>
    {
        [UsedImplicitly]
        [SerializeField]
        public UIMiniMapIndicator indicatorPrefab;
    }

    [CreateAssetMenu(fileName = "StaticObjectMinimapIndicatorAspectConfig",
        menuName = "Configs/AspectConfigs/MinimapIndicatorAspectConfigs/StaticObjectMinimapIndicatorAspectConfig")]
    [System.Serializable]
    public class StaticObjectMinimapIndicatorAspectConfig : AspectConfigBase<IMinimapIndicatorAspect, StaticObjectMinimapIndicatorAspect>
    {
        public string ElementId;
    }
}
