/*
 * Affector over MonsterHealAffectorConfig that keeps a health aspect reference and a next-heal
 * time field; its start, update and dispose hooks add no work of their own.
 */
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.GameModes;
using UnityEngine;
using Debug = UnityEngine.Debug;


using Core.Shared.ComplexValue;
using Core.Configs;

namespace Core.Shared.GameLogic.GameObjects
{
    public class MonsterHealAffector : BaseAffector<MonsterHealAffectorConfig>
    {
        IHealthAspect healthAspect;
        float nextHealTime;

        public MonsterHealAffector(MonsterHealAffectorConfig config) : base(config)
        {
        }

        protected override void CustomStart()
        {

        }

        protected override void CustomDispose()
        {
        }

        protected override void CustomUpdate()
        {
           
        }
    }
}
