/*
 * Affector typed to CheckKillAffectorConfig, so the kill-reaction lists and the target sifter are
 * reachable through Config. It keeps a ProcessContext field and inherits its lifecycle from
 * BaseAffector.
 */
using Core.GameLogic.Aspects.Configs.TargetingSystem;
using Core.Shared.GameLogic.Aspects;

namespace Core.Shared.GameLogic.GameObjects
{
    public class CheckKillAffector : BaseAffector<CheckKillAffectorConfig>
    {
        public CheckKillAffector(CheckKillAffectorConfig config) : base(config)
        {
        }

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
