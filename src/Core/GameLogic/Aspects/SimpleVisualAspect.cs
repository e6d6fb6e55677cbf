/*
 * Creates the configured visual objects at start. When fog of war is disabled in the config, the
 * base fog-based visibility step is bypassed, and the owner's fader is updated only from whether
 * the owner is an ally of the local user.
 */
using System.Runtime.CompilerServices;


using Core.FogOfWar;
using Core.GameLogic.Aspects.Configs.Visual;
using Core.GameLogic.Guns;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameModes;
using Core.Shared.GameLogic.GameObjects;
using Core.Visual;
 
using UnityEngine;
 
 
namespace Core.GameLogic.Aspects
{
    public class SimpleVisualAspect : BaseVisualAspect
    {
        private SimpleVisualAspectConfig Config => GetConfig<SimpleVisualAspectConfig>();

        public override void StartAspect()
        {
            // Builds the visuals at StartAspect, so they already exist when other aspects react in
            // AllAspectsStarted.
            CreateVisualObjects(Config.ObjectsForInstantiate);
        }

        protected override void UpdateVisibility()
        {
            if (Config.IsFogOfWarActive)
            {
                base.UpdateVisibility();
            }
            else
            {
                Owner.VisualRootTransform.Fader.UpdateFadeState(Owner.IsAllyForLocalUser(), false);
            }
        }
    }
}
