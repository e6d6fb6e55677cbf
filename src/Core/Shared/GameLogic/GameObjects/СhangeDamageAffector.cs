/*
 * Affector over its damage-change config that holds a FloatModificator and a fire-control aspect
 * reference; its start, update and dispose hooks add no work.
 */
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects.FireAspects;

using Core.Configs;

namespace Core.Shared.GameLogic.GameObjects
{
    public class СhangeDamageAffector : BaseAffector<СhangeDamageAffectorConfig>
    {
        FloatModificator increaseModificator;
        IFireControlAspect fireAspect;
        
        public СhangeDamageAffector(СhangeDamageAffectorConfig config) : base(config)
        {
            
        }

        protected override void CustomStart()
        {
               
        }

        /// <summary>
        /// Leaves stack-change handling entirely to BaseAffector.
        /// </summary>
        protected override void OnChangeStack()
        {
            base.OnChangeStack();
        }

        protected override void CustomDispose()
        {
        }

        protected override void CustomUpdate()
        {
        }
    }
}
