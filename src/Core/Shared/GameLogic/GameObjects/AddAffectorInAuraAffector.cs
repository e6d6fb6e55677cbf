/*
 * Defines an affector bound to AddAffectorInAuraAffectorConfig through the generic BaseAffector.
 * It hands its config to the base constructor and overrides the CustomStart, CustomUpdate and
 * CustomDispose hooks. It also adds protected StartAura and DisposeAura methods that derived
 * classes can reach.
 */
using Core.Aspects;
using Core.Configs;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;

namespace Core.Shared.GameLogic.GameObjects
{
    public class AddAffectorInAuraAffector : BaseAffector<AddAffectorInAuraAffectorConfig>
    {
        public AddAffectorInAuraAffector(AddAffectorInAuraAffectorConfig config)
            : base(config)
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

        protected void StartAura()
        {
        }

        protected void DisposeAura()
        {
        }


    }
}
