/*
 * Serialized holder for override data: an array of config override pairs and an array of override
 * config assets.
 */
using System;
using Shared.UnityHelpers;
using UnityEngine;
using UnityEngine.Serialization;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    public struct ObjectOverrideInfo
    {
        [SerializeField]
        public ConfigOverridePair[] ConfigOverriders;
        [SerializeField]
        public BaseObjectOverridesConfig[] OverridersConfigs;

    }
}
