/*
 * Builds a tower's visuals once, at aspect start, by instantiating the objects listed in its
 * config.
 */
namespace Core.GameLogic.Aspects
{
    using Shared.GameLogic.Aspects;
    using Shared.GameLogic.Aspects.Configs;

    public class TowerVisualAspect : BaseVisualAspect
    {
        public TowerVisualAspect(){}
        
        private TowerVisualAspectConfig Config => GetConfig<TowerVisualAspectConfig>();

        public override void StartAspect()
        {
            CreateVisualObjects(Config.ObjectsForInstantiate);
        }
    }
}
