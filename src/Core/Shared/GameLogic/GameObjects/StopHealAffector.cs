/*
 * The heal modificator stays 0 until CustomStart fills it from the config for the caster's user
 * id, or for user id 0 when there is no caster. OnBeforeHeal then rewrites the heal value in
 * place.
 */
namespace Core.Shared.GameLogic.GameObjects
{
    using Core.Shared.ComplexValue;
    using UnityEngine;

    /// <summary>
    /// Scales incoming heals by the config's heal modificator, taken when the affector starts.
    /// </summary>
    public class StopHealAffector : BaseAffector<StopHealAffectorConfig>
    {
        private ComplexFloatValue healModificator { get; } = new ComplexFloatValue(0);

        public StopHealAffector(StopHealAffectorConfig config) : base(config)
        {

        }

        protected override void CustomStart()
        {
            healModificator.InitializeValue(Config.HealModificator, Caster?.UserId ?? 0);
        }

        protected void OnBeforeHeal(ContextFloatValue heal, IGameObject creator, IGameObject target)
        {
            if (heal == null)
                return;

            // Example: a modificator of 0.5 turns a heal of 40 into 20, and 0 cancels the heal.
            heal.SetValue(heal.Value * healModificator.CurrentValue);
        }

        protected override void CustomUpdate()
        {
        }

        protected override void CustomDispose()
        {
        }
    }
}
