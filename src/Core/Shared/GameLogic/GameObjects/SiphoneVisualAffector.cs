/*
 * Shows the config's siphon particle through the owner's active IFxShowerAspect when the affector
 * starts, and disposes that particle when the affector ends. If there is no owner, no such aspect
 * or no particle set, both steps do nothing.
 */
using Core.GameLogic.Aspects;

namespace Core.Shared.GameLogic.GameObjects
{
    /// <summary>
    /// Plays the siphon particle on the owner while the affector lasts.
    /// </summary>
    public class SiphoneVisualAffector : BaseAffector<SiphoneVisualAffectorConfig>
    {
        private readonly IGameObject owner;

        public SiphoneVisualAffector(SiphoneVisualAffectorConfig config, IGameObject owner) : base(config)
        {
            this.owner = owner;
        }

        protected override void CustomStart()
        {
            if (Config.ParticleSiphone != null)
            {
                owner?.GetActiveAspect<IFxShowerAspect>()?.ShowFx(Config.ParticleSiphone);
            }
        }

        protected override void CustomUpdate()
        {
        }

        protected override void CustomDispose()
        {
            if (Config.ParticleSiphone != null)
            {
                // Passes the same particle asset that CustomStart showed, so the effect started
                // there is the one removed here.
                owner?.GetActiveAspect<IFxShowerAspect>()?.DisposeFx(Config.ParticleSiphone);
            }
        }
    }
}
