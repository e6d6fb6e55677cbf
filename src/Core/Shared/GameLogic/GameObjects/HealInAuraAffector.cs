using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using Shared.Behaviours.RootObject;
#if SERVER
using Simulation.Network.STCModels;
#else
using Core.Network.Communications;
using Core.Shared.Visual.Particles;
using Message.Client.Network.MapLoadedData;
using Photon.Common;
#endif
using Core.Available;
using Core.Shared.Abilities;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Data.GameObjectCustomData;
using Photon.RPC;
using Shared.Calculates.Requirements;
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
