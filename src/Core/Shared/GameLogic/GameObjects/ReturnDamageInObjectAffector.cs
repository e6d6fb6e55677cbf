namespace Core.Shared.GameLogic.GameObjects
{
    /// <summary>
    /// Returns part of the damage to the objects around. The damage is dealt by the server, so
    /// the client hooks do nothing.
    /// </summary>
    public class ReturnDamageInObjectAffector : BaseAffector<ReturnDamageInObjectAffectorConfig>
    {
        public ReturnDamageInObjectAffector(ReturnDamageInObjectAffectorConfig config) : base(config)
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
