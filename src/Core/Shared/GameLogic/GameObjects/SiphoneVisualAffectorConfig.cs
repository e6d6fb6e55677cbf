/*
 * Asset config that names a particle config which, per its description, plays while the affector
 * lasts. CreateAffector hands the config and the owner to a new SiphoneVisualAffector.
 */
using System;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.Visual.Particles;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [CreateAssetMenu(fileName = "SiphoneVisualAffector", menuName = "Configs/AffectorsConfigs/Other/SiphoneVisualAffector")]
    public class SiphoneVisualAffectorConfig : AffectorConfig
    {
        [SerializeField]
        [SerializeFieldName("ParticleSiphone", "конфиг партикла проигрываемого пока действует аффектор")]
        public ParticleConfig ParticleSiphone;

        protected override IAffector CreateAffector(IGameObject owner)
        {
            return new SiphoneVisualAffector(this, owner);
        }
    }
}
