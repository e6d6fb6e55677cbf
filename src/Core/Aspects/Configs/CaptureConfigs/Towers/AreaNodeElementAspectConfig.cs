/*
 * An empty asset type that only binds IAreaNodeElementAspect to the AreaNodeElementAspect
 * implementation through AspectConfigBase and adds no settings of its own.
 */
using System;
using Core.Shared.GameLogic.Aspects.BuildableObjects.Towers;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Aspects.Configs.CaptureConfigs.Towers
{
    [Serializable]
    [CreateAssetMenu(fileName = "AreaNodeElementAspect", menuName = "Configs/AspectConfigs/AreaNodes/AreaNodeElementAspect")]
    public class AreaNodeElementAspectConfig : AspectConfigBase<IAreaNodeElementAspect, AreaNodeElementAspect>
    {
    }
}
