/*
 * Affector over DamageAffectorConfig that keeps a timer field and a health aspect reference; its
 * start, update and dispose hooks perform no work.
 */
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.FireAspects;


namespace Core.Shared.GameLogic.GameObjects
{
    public class DamageAffector : BaseAffector<DamageAffectorConfig>
    {
        private float damageCurrentTime;
        private IHealthAspect healthAspect;
        
        public DamageAffector(DamageAffectorConfig config) : base(config)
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
