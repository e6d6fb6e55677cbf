using System;
using Core.Shared.FogOfWar;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Aspects.CaptureAspects;
using UnityEngine;

namespace Core.Aspects.Configs.CaptureConfigs
{
    /// <summary>
    /// Конфиг для аспекта объекта, который находится в гонке за захват
    /// </summary>
    [CreateAssetMenu
    (
        fileName = "CapturablePointAspect",
        menuName = "Configs/AspectConfigs/CaptureConfigs/CapturablePointAspect",
        order = 0
    )]
    [Serializable]
    public class CapturablePointAspectConfig : AspectConfigBase<ICapturableAspect, CapturablePointAspect>
    {
        /// <summary>
        /// Starting state of the point; DefaultTeam is its team at start.
        /// </summary>
        public bool IsLocked;
        public bool IsCaptured;
        public Team DefaultTeam;
        public float NecessaryCaptureValue;
        public float MaxCaptureCoefficient;
        /// <summary>
        /// CaptureRadius, DefenceRadius and DefenceCoefficient are consumed by
        /// CapturablePointAspect.
        /// </summary>
        public float CaptureRadius;
        public float DefenceRadius;
        public float DefenceCoefficient;
        /// <summary>
        /// Fog-of-war areas attached to this point.
        /// </summary>
        public FogOfWarDynamicAreaConfig[] DynamicAreas;

        /// <summary>
        /// Через какое время после начала захвата объекта хост будет передавать другим клиентам сообщения об обновлении данных аспекта
        /// </summary>
        public float SyncDelay = 0.1f;
    }
}
