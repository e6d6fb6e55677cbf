using System;
using System.Collections.Generic;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    /// <summary>
    /// A set of overrides kept as an asset, so several objects can share it.
    /// </summary>
    [Serializable]
    [CreateAssetMenu(fileName = "ObjectOverridesConfig", menuName = "Configs/OtherConfigs/ObjectOverridesConfig")]
    public class BaseObjectOverridesConfig : ScriptableObject, IObjectOverridesContainer
    {
        [SerializeField]
        public ConfigOverridePair[] OverridePairs = new ConfigOverridePair[0];

        public IEnumerable<IObjectOverridePair> GetPairsEnumerable()
        {
            return OverridePairs;
        }
    }
}
