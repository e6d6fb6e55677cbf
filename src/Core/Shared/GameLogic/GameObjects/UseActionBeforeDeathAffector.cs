/*
 * Affector whose start, update and dispose hooks are all empty; apart from passing its config to
 * the base class, it does nothing on its own.
 */
namespace Core.Shared.GameLogic.GameObjects
{
    using Core.Shared.GameLogic.Aspects;
    using UnityEngine;

    public class UseActionBeforeDeathAffector : BaseAffector<UseActionBeforeDeathAffectorConfig>
    {
        private IHealthAspect healthAspect;
        private ProcessContext processContext;

        public UseActionBeforeDeathAffector(UseActionBeforeDeathAffectorConfig config) : base(config)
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
