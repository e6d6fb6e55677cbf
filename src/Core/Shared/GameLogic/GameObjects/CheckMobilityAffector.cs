/*
 * Affector typed to CheckMobilityAffectorConfig. It has fields for elapsed down time, whether
 * affectors were imposed, whether the target is moving, and a ProcessContext, and it inherits its
 * lifecycle from BaseAffector.
 */
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects;

namespace Core.Shared.GameLogic.GameObjects
{
    public class CheckMobilityAffector : BaseAffector<CheckMobilityAffectorConfig>
    {
        public CheckMobilityAffector(CheckMobilityAffectorConfig config) : base(config)
        {
        }

        private float downTime;
        
        private bool affectorImposed;

        private bool isMoving;

        private ProcessContext context;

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
