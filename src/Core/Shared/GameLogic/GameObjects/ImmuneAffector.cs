/*
 * Affector over ImmuneAffectorConfig; the config goes to BaseAffector, and the start, update and
 * dispose hooks add no work.
 */
using Core.Shared.GameLogic.Aspects;

namespace Core.Shared.GameLogic.GameObjects {
    public class ImmuneAffector : BaseAffector<ImmuneAffectorConfig>
    {
        public ImmuneAffector(ImmuneAffectorConfig config) : base(config)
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
