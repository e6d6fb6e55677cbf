/*
 * Affector over DisableAttackAffectorConfig with two BoolModificator fields and a cast-skills
 * aspect reference; its start, update and dispose hooks perform no work of their own.
 */
using UnityEngine;

using Core.Configs;
using Core.Shared.GameLogic.Aspects;

using Core.Shared.GameLogic.Aspects.FireAspects;
using Core.Shared.ComplexValue;


namespace Core.Shared.GameLogic.GameObjects
{
    public class DisableAttackAffector : BaseAffector<DisableAttackAffectorConfig>
    {
        BoolModificator attackModificator;
        BoolModificator disableSkillsModificator;

        ICastSkillsAspect disableSkillsAspect;

        public DisableAttackAffector(DisableAttackAffectorConfig config) : base(config)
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
