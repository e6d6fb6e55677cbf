/*
 * Serializable per-effect settings read by ParticleObject: the prefab, the attachment slot, how
 * the object is destroyed, and whether it plays on initialize, clears on play or stop, and
 * detaches from its parent.
 */
using System;
using Core.Shared.Visual.Particles;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Core.Visual.Particles {
    [Serializable]
    public struct ParticleOptions {
        /// <summary>
        /// AutoWhenEnd returns the object to the cache when its particles die without any call;
        /// ManualInstant does so as soon as Destroy is called; ManualWhenEnd does so after Destroy
        /// once particles die. Unity serializes the numeric values, so changing them alters saved
        /// assets.
        /// </summary>
        public enum DestroyMode {
            AutoWhenEnd = 0,
            ManualInstant = 10,
            ManualWhenEnd = 20
        }

        [SerializeField, UsedImplicitly] private GameObject particlePrefab;

        public GameObject ParticlePrefab { get { return particlePrefab; } }
        [SerializeField, UsedImplicitly] public FxTransformType TransformType;
        [SerializeField, UsedImplicitly] public DestroyMode Destroy;
        [SerializeField, UsedImplicitly] public bool AutoPlay;
        [SerializeField, UsedImplicitly] public bool ClearOnPlay;
        [SerializeField, UsedImplicitly] public bool ClearOnStop;
        [Space]
        [SerializeField, UsedImplicitly] public bool DetachFromParent;
    }
}
