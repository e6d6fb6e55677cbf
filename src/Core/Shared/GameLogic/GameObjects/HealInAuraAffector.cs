using System.Collections.Generic;
#if SERVER
#else
using Core.Shared.Visual.Particles;
#endif
using global::Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    public class HealInAuraAffector : BaseAffector<HealInAuraAffectorConfig>
    {
        public ComplexFloatValue HealValue { get; } = new ComplexFloatValue(1f, true);

        public ComplexFloatValue Radius { get; } = new ComplexFloatValue(1f, true);
        
        private List < IGameObject > gameObjects = new();
        
        public HealInAuraAffector(HealInAuraAffectorConfig config) : base(config)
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
