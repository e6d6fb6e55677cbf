/*
 * Affector over ChargeAffectorConfig that holds two BoolModificator fields; its start, update and
 * dispose hooks add no work of their own.
 */
using Core.Shared.GameLogic.Aspects;
using Core.Shared.ComplexValue;


namespace Core.Shared.GameLogic.GameObjects
{
    public class ChargeAffector : BaseAffector<ChargeAffectorConfig>
    {
        BoolModificator increaseModificatorFire;
        BoolModificator increaseModificatorMovement;

        public ChargeAffector(ChargeAffectorConfig config) : base(config)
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
