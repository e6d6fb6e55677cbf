/*
 * Aspect implementing IQuestElementAspect that holds no state, so Release has nothing to free.
 */
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;

namespace Scripts.Core.GameLogic.Aspects
{
    public class QuestElementAspect : BaseAspect,
        IQuestElementAspect
    {
        public override void Release() { }
    }
}
