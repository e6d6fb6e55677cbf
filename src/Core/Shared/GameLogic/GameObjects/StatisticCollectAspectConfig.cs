/*
 * A config asset with no fields of its own. It binds the statistic interface to
 * StatisticCollectAspect and adds a create-menu entry.
 */
using System;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Shared.Core.Groups;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [CreateAssetMenu(
        fileName = "StatisticCollectAspect",
        menuName = "Configs/AspectConfigs/Other/StatisticCollectAspect")]
    public class StatisticCollectAspectConfig : AspectConfigBase<IStatisticCollectAspect, StatisticCollectAspect>
    {
    }
}
