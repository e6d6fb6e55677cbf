/*
 * Accumulates damage dealt and healing done per object group in two dictionaries. Both are created
 * when all aspects have started, and both are emptied on release.
 */
using System.Collections.Generic;
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Shared.Core.Groups;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    public class StatisticCollectAspect : BaseAspect, IStatisticCollectAspect
    {
        public StatisticCollectAspect()
        {
        
        }

        public StatisticCollectAspectConfig Config => GetConfig<StatisticCollectAspectConfig>();
        public Dictionary<ObjectGroup, float> DamageByGroups { get; private set; }
        public Dictionary<ObjectGroup, float> HealingByGroups { get; private set; }
        public override void AllAspectsStarted()
        {
            // The dictionaries exist only from this point on, so recording statistics earlier
            // throws a NullReferenceException.
            DamageByGroups = new Dictionary<ObjectGroup, float>();
            HealingByGroups = new Dictionary<ObjectGroup, float>();
        }

        public void SetDamageStatictic(float damage, List<ObjectGroup> objectGroup)
        {
            // Each listed group receives the full amount, and repeats count again: a list of [A,
            // A] with 10 damage adds 20 to A.
            foreach (var group in objectGroup)
            {
                if(DamageByGroups.ContainsKey(group))
                {
                    DamageByGroups[group] += damage;
                }
                else
                {
                    DamageByGroups.Add(group, damage);
                }

            }
        }

        public void SetHealingStatistic(float heal, List<ObjectGroup> objectGroup)
        {
            foreach(var group in objectGroup)
            {
                if(HealingByGroups.ContainsKey(group))
                {
                    HealingByGroups[group] += heal;
                }
                else
                {
                    HealingByGroups.Add(group, heal);
                }
            }
        }

        public override void Release()
        {
            // Clears the dictionaries but keeps the same instances, so references to them stay
            // valid and become empty.
            DamageByGroups.Clear();
            HealingByGroups.Clear();
        }
    }
}
