/*
 * Holds no state of its own and only returns its water-loss config, fetched through GetConfig on
 * each call.
 */
using Core.Shared.GameLogic.Aspects.Configs;

namespace Core.GameLogic.Aspects.Monsters
{
    public class AddWaterLossModificatorAspect : BaseAspect, IWaterLossModificator
    {
        public override void Release()
        {
        }

        public AddWaterLossModificatorAspectConfig GetWaterLossConfig()
        {
            return GetConfig<AddWaterLossModificatorAspectConfig>();
        }
    }
}
