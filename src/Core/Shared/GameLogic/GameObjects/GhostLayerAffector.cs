/*
 * Affector typed to a GhostLayerAffectorConfig. Its start, update and dispose hooks are all empty,
 * so it has no effect beyond what BaseAffector itself does.
 */
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;

namespace Core.Shared.GameLogic.GameObjects
{
    public class GhostLayerAffector : BaseAffector<GhostLayerAffectorConfig>
    {
        private BoolModificator increaseModificatorMovementGhost;

        public GhostLayerAffector(GhostLayerAffectorConfig config) : base(config)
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
