/*
 * Asset setting for the tutorial facing speed. It binds IFaceDirectionAspect to
 * TutorialFaceDirectionAspect.
 */
using System;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace ClientSideTutorials.Aspects
{
    [Serializable]
    [CreateAssetMenu(fileName = "TutorialFaceDirectionAspectConfig", menuName = "Configs/AspectConfigs/FaceDirections/TutorialFaceDirectionAspectConfig")]
    public class TutorialFaceDirectionAspectConfig : AspectConfigBase<IFaceDirectionAspect, TutorialFaceDirectionAspect>
    {
        /// <summary>
        /// Multiplied by Time.deltaTime to give the blend factor passed to DirectionLerp each
        /// frame.
        /// </summary>
        [SerializeField]
        public float DirectionAngleSlerpSpeed = 15f;
    }
}
