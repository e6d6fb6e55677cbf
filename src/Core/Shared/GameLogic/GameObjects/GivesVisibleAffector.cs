/*
 * Affector typed to a GivesVisibleAffectorConfig. All three lifecycle hooks are empty, so its
 * behavior is whatever BaseAffector provides.
 */
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;

namespace Core.Shared.GameLogic.GameObjects
{
    public class GivesVisibleAffector : BaseAffector<GivesVisibleAffectorConfig>
    {
        public GivesVisibleAffector(GivesVisibleAffectorConfig config) : base(config)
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
