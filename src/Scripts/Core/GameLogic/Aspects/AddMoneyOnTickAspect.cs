/*
 * Money-per-tick aspect that exposes its config and a next-give time; its Release has nothing to
 * undo.
 */
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;


namespace Scripts.Core.GameLogic.Aspects
{
    public class AddMoneyOnTickAspect : BaseAspect, IMoneyAdderPerTick
    {
        private float nextGiveMoneyTime;

        private AddMoneyPerTickAspectConfig Config => GetConfig<AddMoneyPerTickAspectConfig>();

        public override void Release()
        {
        }
    }
}
