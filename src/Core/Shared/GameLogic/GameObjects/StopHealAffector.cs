namespace Core.Shared.GameLogic.GameObjects
{
    using Core.Shared.ComplexValue;
    using UnityEngine;

    /// <summary>
    /// Scales incoming heals by a modifier that starts at 0, so an unchanged modifier cancels heals
    /// entirely.
    /// </summary>
    public class StopHealAffector : BaseAffector<StopHealAffectorConfig>
    {
        private ComplexFloatValue healModificator { get; } = new ComplexFloatValue(0);

        public StopHealAffector(StopHealAffectorConfig config) : base(config)
        {

        }

        protected override void CustomStart()
        {
        }

        protected void OnBeforeHeal(ContextFloatValue heal, IGameObject creator, IGameObject target)
        {
            if (heal == null)
                return;

            // A modifier of 0.5 turns a heal of 40 into 20.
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
