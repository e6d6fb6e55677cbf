using System;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Aspects.CaptureAspects;
using UnityEngine;
using Core.Shared.FogOfWar;

namespace Core.Aspects.Configs.CaptureConfigs
{
    /// <summary>
    /// Config for a capturable bridge, using the same ICapturableAspect interface as capture
    /// points.
    /// </summary>
    [CreateAssetMenu
    (
        fileName = "CapturableBridgeAspect",
        menuName = "Configs/AspectConfigs/CaptureConfigs/CapturableBridgeAspect",
        order = 1
    )]
    [Serializable]
    public class CapturableBridgeAspectConfig : AspectConfigBase<ICapturableAspect, CapturableBridgeAspect>
    {
        /// <summary>
        /// Capture amount that must be reached; MaxCaptureCoefficient and DecaptureSpeed are read
        /// by the aspect.
        /// </summary>
        public float NecessaryCaptureValue;
        public float MaxCaptureCoefficient;
        public float CaptureRadius;
        public float DecaptureSpeed;
        /// <summary>
        /// Teams whose capture percents the aspect tracks.
        /// </summary>
        public Team[] TeamForPercents;

        /// <summary>
        /// Через какое время после начала захвата объекта хост будет передавать другим клиентам сообщения об обновлении данных аспекта
        /// </summary>
        public float SyncDelay = 0.1f;
    }
}
