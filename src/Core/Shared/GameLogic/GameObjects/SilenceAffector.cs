namespace Core.Shared.GameLogic.GameObjects
{
    /// <summary>
    /// Keeps the owner from casting skills with the config's tags. The server enforces it; on the
    /// client the owner's silence state arrives with its user UI data, so the hooks do nothing.
    /// </summary>
    public class SilenceAffector : BaseAffector<SilenceAffectorConfig>
    {
        private readonly IGameObject owner;

        public SilenceAffector(SilenceAffectorConfig config, IGameObject owner) : base(config)
        {
            this.owner = owner;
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
