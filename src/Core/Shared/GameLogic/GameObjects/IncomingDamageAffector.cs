/*
 * Affector over IncomingDamageAffectorConfig that holds one FloatModificator; its start, update
 * and dispose hooks add no work of their own.
 */
using Core.Shared.GameLogic.Aspects;
using Core.Shared.ComplexValue;

namespace Core.Shared.GameLogic.GameObjects
{
    public class IncomingDamageAffector : BaseAffector<IncomingDamageAffectorConfig>
    {
        FloatModificator increaseModificator;

        public IncomingDamageAffector(IncomingDamageAffectorConfig config) : base(config)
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
