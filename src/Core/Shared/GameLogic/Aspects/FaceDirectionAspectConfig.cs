/*
 * Asset-creatable tuning values for FaceDirectionAspect.
 */
using System;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects
{
    [Serializable]
    [UnityEngine.CreateAssetMenu(fileName = "FaceDirectionAspectConfig", menuName = "Configs/AspectConfigs/FaceDirections/FaceDirectionAspectConfig")]
    public class FaceDirectionAspectConfig : AspectConfigBase<IFaceDirectionAspect,FaceDirectionAspect>
    {
        public bool PreventStrafe;

        [SerializeField]
        public float DirectionSyncDelay = 0.1f;

        /// <summary>
        /// FaceDirectionAspect.RotateFaceDirection multiplies this by Time.deltaTime each frame, so
        /// the per-frame blend toward the target grows with it.
        /// </summary>
        [SerializeField]
        public float DirectionAngleSlerpSpeed = 15f;
    }
}
