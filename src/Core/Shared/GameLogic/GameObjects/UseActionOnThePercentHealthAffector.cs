/*
 * Affector whose start, update and dispose hooks are all empty; apart from forwarding its config
 * to the base class, nothing in it reacts to health.
 */
namespace Core.Shared.GameLogic.GameObjects
{
    using Core.Shared.GameLogic.Aspects;
    using UnityEngine;

    public class UseActionOnThePercentHealthAffector : BaseAffector<UseActionOnThePercentHealthAffectorConfig>
    {
        private IHealthAspect healthAspect;
        private bool percentHeathLess;
        private ProcessContext processContext;

        public UseActionOnThePercentHealthAffector(UseActionOnThePercentHealthAffectorConfig config) : base(config)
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
