/*
 * Affector typed to a MissAffectorConfig. Start, update and dispose are all empty, so it changes
 * nothing beyond the shared BaseAffector behavior.
 */
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;

namespace Core.Shared.GameLogic.GameObjects
{
    public class MissAffector : BaseAffector<MissAffectorConfig>
    {

        private FloatModificator increaseModificator;

        public MissAffector(MissAffectorConfig config) : base(config)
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
