/*
 * Releasable aspect that records damage and healing amounts together with the object groups they
 * apply to, and exposes them as per-group float dictionaries.
 */
using System.Collections.Generic;
using Core.GameLogic;
using Core.Shared.GameLogic.Aspects;
using Shared.Core.Groups;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    public interface IStatisticCollectAspect : IAspect, IReleasable
    {
        void SetDamageStatictic(float damage, List<ObjectGroup> objectGroup);
        void SetHealingStatistic(float heal, List<ObjectGroup> objectGroup);
        Dictionary<ObjectGroup, float> DamageByGroups {get;}
        Dictionary<ObjectGroup, float> HealingByGroups {get;}
    }
}
