/*
 * Affector typed to CheckHealthAndUseActionAffectorConfig. Next to the config it keeps
 * per-instance state: float totals and timers, bool flags, a bool modificator, a damage
 * ComplexFloatValue with base 0, and a ProcessContext. Its lifecycle comes from BaseAffector.
 */
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.GameObjects;

namespace Core.Shared.GameLogic.GameObjects
{
    public class CheckHealthAndUseActionAffector : BaseAffector<CheckHealthAndUseActionAffectorConfig>
    {
        public CheckHealthAndUseActionAffector(CheckHealthAndUseActionAffectorConfig config) : base(config)
        {
        }

        private float allDamageInPeriodicity;
        
        private float periodicityCheckDamage;

        private bool updataPeriodicity;

        private float chanceOfTriggering;
                
        /// <summary>
        /// Starts true, unlike the other bool fields, which default to false.
        /// </summary>
        private bool periodicity = true;
        
        BoolModificator isDealDamage;

        /// <summary>
        /// Created with base 0, so the value is non-null and neutral before anything is added to
        /// it.
        /// </summary>
        private ComplexFloatValue damageValue = new ComplexFloatValue(0);
        
        private ProcessContext processContext;
        
        protected override void CustomStart()
        {
            
        }

        protected override void CustomUpdate()
        { 
                                                        
        }

        protected override void CustomDispose()
        {
            
        }

    }
}
