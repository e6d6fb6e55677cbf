/*
 * Asset type that uses the generic IAspect and BaseAspect binding and carries only a
 * RecordStatistics setting, which defaults to Collect.
 */
using System;
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    [Serializable]
    [CreateAssetMenu(fileName = "DealDamageObserverAspectConfig", menuName = "Configs/AspectConfigs/Observers/DealDamageObserverAspectConfig")]
    public class DealDamageObserverAspectConfig : AspectConfigBase<IAspect, BaseAspect>
    {
        public RecordStatistics RecordStatistics = RecordStatistics.Collect;
    }
}
