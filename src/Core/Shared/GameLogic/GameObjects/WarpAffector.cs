/*
 * An affector for WarpAffectorConfig that keeps a position sifter config and a target object. It
 * also creates time, radius and power ComplexFloatValue fields, each constructed with 1. Its
 * start, update and dispose overrides have empty bodies.
 */
using Core.Configs;
using Core.Shared.ComplexValue;
using Shared.Core.Groups;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    public class WarpAffector : BaseAffector<WarpAffectorConfig>
    {
        private ObjectPositionSifterConfig positionAura;
        private IGameObject target;
        private ComplexFloatValue powerFloatValue;
        private ComplexFloatValue radiusFloatValue;
        private ComplexFloatValue timeFloatValue;

        /// <summary>
        /// The config goes to the base affector, while the sifter and target are stored on this
        /// instance.
        /// </summary>
        public WarpAffector(WarpAffectorConfig config, ObjectPositionSifterConfig positionAura, IGameObject target) : base(config)
        {
            timeFloatValue = new ComplexFloatValue(1);
            radiusFloatValue = new ComplexFloatValue(1);
            powerFloatValue = new ComplexFloatValue(1);

            this.target = target;
            this.positionAura = positionAura;
        }

        protected override void CustomStart()
        {
        }

        protected override void CustomDispose()
        {
        }

        protected override void CustomUpdate()
        {
        }
    }
}
