/*
 * Affector for a HealPercentAffectorConfig that exposes two ComplexFloatValue properties, heal
 * time and percent heal, each built from 1f. Its start, dispose and update hooks are empty, so
 * nothing here reads those values or changes health.
 */
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    public class HealPercentAffector : BaseAffector<HealPercentAffectorConfig>
    {
        private float healingCurrentTime;

        public ComplexFloatValue HealTimeValue { get; } = new ComplexFloatValue(1f, true);
        public ComplexFloatValue PercentHealValue { get; } = new ComplexFloatValue(1f, true);

        private IHealthAspect healthAspect;

        public HealPercentAffector(HealPercentAffectorConfig config) : base(config)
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
