/*
 * Serializable pair of an AspectConfig and an IsStarted flag that can be copied with Clone.
 */
using System;
using UnityEngine;


namespace Core.Shared.GameLogic.Aspects.Configs
{
    [Serializable]
    public class AspectsConfigContainer
    {
        public bool IsStarted;
        [SerializeField] public AspectConfig AspectConfig;

        /// <summary>
        /// Shallow copy: the clone has its own flag and slot but shares the same AspectConfig
        /// object. GameObjectConfig can therefore change IsStarted or swap the config on a clone
        /// without touching the asset.
        /// </summary>
        public AspectsConfigContainer Clone()
        {
            var newContainer = new AspectsConfigContainer { IsStarted = IsStarted, AspectConfig = AspectConfig, };
            return newContainer;
        }
    }
}
