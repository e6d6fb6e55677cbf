/*
 * Affector over ImpulseAffectorConfig; the config goes to BaseAffector, and its start, update and
 * dispose hooks do no work.
 */
using Core.Shared.GameLogic.Aspects;

namespace Core.Shared.GameLogic.GameObjects {
    public class ImpulseAffector : BaseAffector<ImpulseAffectorConfig>
    {

        public ImpulseAffector(ImpulseAffectorConfig config) : base(config)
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
