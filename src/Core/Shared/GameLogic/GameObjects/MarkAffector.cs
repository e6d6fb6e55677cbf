/*
 * Affector typed to a MarkAffectorConfig. Its three lifecycle hooks are empty, so it only does
 * what BaseAffector does.
 */
using Core.Shared.GameLogic.Aspects.Configs;

namespace Core.Shared.GameLogic.GameObjects
{
    public class MarkAffector : BaseAffector<MarkAffectorConfig>
    {
        public MarkAffector(MarkAffectorConfig config) : base(config)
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
