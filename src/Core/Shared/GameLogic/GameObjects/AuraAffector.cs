/*
 * Affector built from an AuraAffectorConfig, which is handed to BaseAffector; its start, update
 * and dispose hooks add no work of their own.
 */
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.GameModes;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    public class AuraAffector : BaseAffector<AuraAffectorConfig>
    {
        public AuraAffector(AuraAffectorConfig config) : base(config)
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
