/*
 * Defines an affector bound to AddAffectorOnDealHealingAffectorConfig through the generic
 * BaseAffector. It hands its config to the base constructor and overrides the CustomStart,
 * CustomUpdate and CustomDispose hooks that the base class declares.
 */
using Core.Aspects;
using Core.Configs;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;

namespace Core.Shared.GameLogic.GameObjects
{
    public class AddAffectorOnDealHealingAffector : BaseAffector<AddAffectorOnDealHealingAffectorConfig>
    {
        public AddAffectorOnDealHealingAffector(AddAffectorOnDealHealingAffectorConfig config): base(config)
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
