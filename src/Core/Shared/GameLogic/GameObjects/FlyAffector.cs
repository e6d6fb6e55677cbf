/*
 * Affector over FlyAffectorConfig that holds one BoolModificator; its start, update and dispose
 * hooks add no work.
 */
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;

namespace Core.Shared.GameLogic.GameObjects
{
    public class FlyAffector : BaseAffector<FlyAffectorConfig>
    {
        BoolModificator modifier;
        public FlyAffector(FlyAffectorConfig config) : base(config)
        {
        }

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
