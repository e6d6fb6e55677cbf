/*
 * Affector over HealAffectorConfig. It exposes two read-only ComplexFloatValue properties, each
 * created once per affector with argument 1, plus a timer field and a health aspect field; its
 * start, update and dispose hooks add no work.
 */
using Core.Shared.GameLogic.Aspects;

using System.Diagnostics;
using Core.Shared.ComplexValue;
using Debug = UnityEngine.Debug;

namespace Core.Shared.GameLogic.GameObjects
{
    public class HealAffector : BaseAffector<HealAffectorConfig>
    {

        
        public ComplexFloatValue HealTimeValue { get; } = new ComplexFloatValue(1);
        public ComplexFloatValue HealValue { get; } = new ComplexFloatValue(1);
        
        float healingCurrentTime;
        IHealthAspect healthAspect;
        public HealAffector(HealAffectorConfig config) : base(config)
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
