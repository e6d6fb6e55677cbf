/*
 * Toggles the owner's gun visual flag for the affector's lifetime. CustomStart sets
 * SwitchOffVisualWeapon to false and CustomDispose sets it to true. These are fixed values, not a
 * restore of whatever was there before.
 */
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Aspects.ControlAspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    public class HideWeaponAffector : BaseAffector<HideWeaponAffectorConfig>
    {
        private IGameObject Target;
        
        /// <summary>
        /// Leaves Target null. CustomStart and CustomDispose dereference it, so they need the owner
        /// passed to the other constructor.
        /// </summary>
        public HideWeaponAffector(HideWeaponAffectorConfig config) : base(config)
        {
        }

        public HideWeaponAffector(HideWeaponAffectorConfig config, IGameObject owner) : base(config)
        {
            Target = owner;
        }

        protected override void CustomStart()
        {
            var gunVisual = Target.GetActiveAspect<IGunVisualAspect>();
            gunVisual.SwitchOffVisualWeapon = false;
        }

        protected override void CustomUpdate()
        {
        }

        protected override void CustomDispose()
        {
            var gunVisual = Target.GetActiveAspect<IGunVisualAspect>();
            gunVisual.SwitchOffVisualWeapon = true;
        }
    }
}
