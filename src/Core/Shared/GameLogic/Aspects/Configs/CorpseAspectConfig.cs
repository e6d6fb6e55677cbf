/*
 * Visual settings asset that binds ICorpseAspect to CorpseAspect. It holds two parallel sets, each
 * pairing offset particle objects with CorpseOptions: one set for death and one for the pre-morph
 * stage.
 */
using System;
using Core.GameLogic.Aspects;
using Core.Shared.Visual;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    [Serializable]
    [CreateAssetMenu(fileName = "CorpseAspect", menuName = "Configs/AspectConfigs/VisualAspectConfigs/CorpseAspect", order = 1)]
    public class CorpseAspectConfig : AspectConfigBase<ICorpseAspect, CorpseAspect>
    {
        [SerializeField]
        public OffsetedParticleObject[] OnDeathParticlesObjects;
        
        [SerializeField]
        public CorpseOptions CorpseOptions;

        /// <summary>
        /// This pair mirrors the two fields above, so the pre-morph stage gets its own particles
        /// and options.
        /// </summary>
        [SerializeField]
        public OffsetedParticleObject[] ParticlesObjectsOnPreMorph;
        
        [SerializeField]
        public CorpseOptions CorpseOptionsOnPreMorph;
    }
}
