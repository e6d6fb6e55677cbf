/*
 * Abstract config base: every concrete subclass must build its visual part for a given gun through
 * Create, and each one carries fire-phase offsets.
 */
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Visual.Guns;
using UnityEngine;

namespace Core.GameLogic.Guns
{
    public abstract class GunVisualPartBaseConfig : UnionConfig
    {
        [SerializeField]
        public FirePhaseOffset[] FirePhaseOffsets;
        public abstract GunVisualPartBase Create(GunVisualObject gun);
    }
}
