/*
 * Editor-created settings asset for a capturer. Through its base class it binds ICapturerAspect to
 * the CapturerAspect component, which the base Create finds and initializes on the owner.
 */
using System;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Aspects.CaptureAspects;
using UnityEngine;

namespace Core.Aspects.Configs.CaptureConfigs
{
    /// <summary>
    /// Конфиг для аспекта объекта, который может захватывать точку
    /// </summary>
    [CreateAssetMenu
    (
        fileName = "CapturerAspect",
        menuName = "Configs/AspectConfigs/CaptureConfigs/CapturerAspect",
        order = 0
    )]
    [Serializable]
    public class CapturerAspectConfig : AspectConfigBase<ICapturerAspect, CapturerAspect>
    {
        /// <summary>
        /// The base value starts at zero, so a capturer adds no capture power unless the asset sets
        /// a higher value.
        /// </summary>
        public ComplexFloatData CaptureCoefficient = new ComplexFloatData()
        {
            BaseValue = 0f
        };
    }
}
