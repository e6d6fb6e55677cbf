using Core.GameLogic.Guns;
using Core.Visual.Particles;

namespace Core.Visual.Guns.GunMuzzleFlash
{
    /// <summary>
    /// Класс для эффекта "вспышки" дула пушки, особый тем что добавляет партикл как ребёнка HardPoint.VisualGameObject (для этого пушки не должны меняться).
    /// </summary>
    public class InObjectMuzzleFlash : GunMuzzleFlashBase
    {
        public InObjectMuzzleFlash(GunVisualObject gun, InObjectMuzzleFlashConfig config) : base(gun, config)
        {
        }

        /// <summary>
        /// The particle is parented to the gun's visual root, so it follows the gun while it plays.
        /// </summary>
        protected override void AddParticleToHierarchy(IParticleObject particle)
        {
            Owner.VisualRootTransform.AddChild(particle);
        }
    }
}
