/*
 * Visual settings asset that binds IVisualAspect to BuildableObjectVisualAspect. It holds the
 * start and finish scales, the prefabs to instantiate, a shell object, a vertical offset, and the
 * build sound with its mixer group.
 */
using System;
using Core.GameLogic.Aspects;
using UnityEngine;
using UnityEngine.Audio;

namespace Core.Shared.GameLogic.Aspects.Configs
{
    [Serializable]
    [CreateAssetMenu(fileName = "BuildableObjectVisualAspect", menuName = "Configs/AspectConfigs/VisualAspectConfigs/BuildableObjectVisualAspect", order = 5)]
    public partial class BuildableObjectVisualAspectConfig : AspectConfigBase<IVisualAspect, BuildableObjectVisualAspect>
    {
        public Vector3 StartScale = Vector3.one;
        public Vector3 FinishScale = Vector3.one;

        /// <summary>
        /// Field initializers run before the constructor body, so StartScale ends up at
        /// Vector3.zero rather than the Vector3.one written above; new assets therefore default to
        /// a zero-to-one scale.
        /// </summary>
        public BuildableObjectVisualAspectConfig()
        {
            YOffset = 3.15f;
            StartScale = Vector3.zero;
            FinishScale = Vector3.one;
        }
        
        public GameObject[] ObjectsForInstantiate;
        public GameObject ShellObject;
        
        public float YOffset;
        public AudioClip BuildSource;
        
        public AudioMixerGroup MixerGroup;
        
    }
}
