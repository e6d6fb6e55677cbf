/*
 * Hides the owner's visual and health bar while the affector is active, by pushing bool
 * modificators onto the owner's aspects. CustomStart builds two TurnOn modificators from the
 * config flags and adds them. CustomDispose removes those same instances. Start must therefore run
 * before dispose, and the owner needs both aspects present at both points.
 */
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.HealthAspects;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Aspects.ControlAspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    public class HideVisualAffector : BaseAffector<HideVisualAffectorConfig>
    {
        private readonly IGameObject owner;

        private BoolModificator increaseModificatorVisual;
        private BoolModificator increaseModificatorHealthBar;

        public HideVisualAffector(HideVisualAffectorConfig config, IGameObject owner) : base(config)
        {
            this.owner = owner;
        }

        protected override void CustomStart()
        {
            // Kept in fields because CustomDispose must remove the very instances added here.
            increaseModificatorVisual = new BoolModificator(LogicalModificationType.TurnOn, Config.IsHideVisual);
            increaseModificatorHealthBar = new BoolModificator(LogicalModificationType.TurnOn, Config.IsHideHealthBar);
            owner.GetActiveAspect<IVisualAspect>().HideVisual.AddModificator(increaseModificatorVisual);
            owner.GetActiveAspect<IHealthVisualAspect>().HideHealthModoficator.AddModificator(increaseModificatorHealthBar);
        }

        protected override void CustomUpdate()
        {
        }

        /// <summary>
        /// Looks the aspects up again instead of caching them. If either aspect is missing at this
        /// point, the chained call throws NullReferenceException.
        /// </summary>
        protected override void CustomDispose()
        {
            owner.GetActiveAspect<IVisualAspect>().HideVisual.RemoveModificator(increaseModificatorVisual);
            owner.GetActiveAspect<IHealthVisualAspect>().HideHealthModoficator.RemoveModificator(increaseModificatorHealthBar);
        }
    }
}
