/*
 * Aspect that holds an ExplodeOnDeathAspectConfig, reachable through its private Config property;
 * Release does nothing.
 */
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;

namespace Core.Shared.GameLogic.Aspects
{
    public class ExplodeOnDeathAspect : BaseAspect, IExplodeOnDeathAspect
    {
        public ExplodeOnDeathAspect() { }

        private ExplodeOnDeathAspectConfig Config { get { return GetConfig<ExplodeOnDeathAspectConfig>(); } }

        public override void Release() { }
    }
}
