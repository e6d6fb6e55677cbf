/*
 * Affector over InvisibilityAffectorsConfig that holds fire-control, cast-skills and
 * receive-affector aspect references plus a BoolModificator; its start, update and dispose hooks
 * add no work.
 */
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.FireAspects;
using Core.Shared.ComplexValue;


namespace Core.Shared.GameLogic.GameObjects
{
    public class InvisibilityAffector : BaseAffector<InvisibilityAffectorsConfig>
    {
       
        IFireControlAspect fireControlAspect;
        ICastSkillsAspect castSkillAspect;
        IReceiveAffectorAspect receiveAffector;

        BoolModificator increaseModificator;

        public InvisibilityAffector(InvisibilityAffectorsConfig config) : base(config)
        {
        }

        protected override void CustomStart()
        {

        }

        protected override void CustomDispose()
        {

        }

        protected override void CustomUpdate()
        {
        }
    }
}
