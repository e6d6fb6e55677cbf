/*
 * Affector over ChangeMovmentSpeedAffectorConfig that holds a FloatModificator and a
 * ComplexFloatValue created with argument 1; its start, update and dispose hooks add no work.
 */
using Core.Shared.CombineValue;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.ComplexValue;


namespace Core.Shared.GameLogic.GameObjects
{
    public class ChangeMovmentSpeedAffector : BaseAffector<ChangeMovmentSpeedAffectorConfig>
    {
        private FloatModificator increaseModificator;

        private ComplexFloatValue movementValue = new ComplexFloatValue(1);

        public ChangeMovmentSpeedAffector(ChangeMovmentSpeedAffectorConfig config) : base(config)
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
