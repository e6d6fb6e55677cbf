/*
 * Affector over StunAffectorConfig that holds three BoolModificator fields and an IGameObject
 * reference; its start, update and dispose hooks add no work of their own beyond the base.
 */
using Core.Shared.ComplexValue;

using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.ActionAspects;
using Core.Shared.GameLogic.Aspects.FireAspects;


namespace Core.Shared.GameLogic.GameObjects
{
    public class StunAffector : BaseAffector<StunAffectorConfig>
    {
        BoolModificator increaseModificatorControl;
        BoolModificator increaseModificatorFire;
        BoolModificator increaseModificatorMovement;

        IGameObject userObject;
        
        public StunAffector(StunAffectorConfig config) : base(config)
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
