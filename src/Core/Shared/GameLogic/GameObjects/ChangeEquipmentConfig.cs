/*
 * Serializable config that carries an equipment id string. Its CreateAffector returns a new
 * ChangeEquipmentAffector, which reads IdEq through the typed Config property of BaseAffector.
 */
using System;
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    public class ChangeEquipmentAffectorConfig : AffectorConfig
    {
        [SerializeField]
        public string IdEq;

        /// <summary>
        /// Ignores the target, so every call yields a separate affector over the same config.
        /// </summary>
        protected override IAffector CreateAffector(IGameObject target)
        {
            return new ChangeEquipmentAffector(this);
        }
    }

    public class ChangeEquipmentAffector : BaseAffector<ChangeEquipmentAffectorConfig>
    {
        private IEquipmentAspect equipmentAspect;

        public ChangeEquipmentAffector(ChangeEquipmentAffectorConfig config) : base(config)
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
