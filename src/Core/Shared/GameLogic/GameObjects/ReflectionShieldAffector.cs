/*
 * Affector over ReflectionShieldAffectorConfig that holds a ComplexFloatValue created with
 * argument 1; its start, update and dispose hooks add no work of their own.
 */
using Core.Shared.GameLogic.Aspects;
using Core.Shared.ComplexValue;


namespace Core.Shared.GameLogic.GameObjects
{
    public class ReflectionShieldAffector : BaseAffector<ReflectionShieldAffectorConfig>
    {
        ComplexFloatValue percentValue = new ComplexFloatValue(1);

        public ReflectionShieldAffector(ReflectionShieldAffectorConfig config) : base(config)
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
