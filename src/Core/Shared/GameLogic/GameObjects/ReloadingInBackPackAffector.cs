namespace Core.Shared.GameLogic.GameObjects
{
    /// <summary>
    /// Lets the guns in the backpack reload. The server runs the reload, so the client hooks do
    /// nothing.
    /// </summary>
    public class ReloadingInBackPackAffector : BaseAffector<ReloadingInBackPackAffectorConfig>
    {
        public ReloadingInBackPackAffector(ReloadingInBackPackAffectorConfig config) : base(config)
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
