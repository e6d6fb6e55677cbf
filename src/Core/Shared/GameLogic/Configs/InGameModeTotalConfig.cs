/*
 * ScriptableObject asset holding a mode's shared settings: starting money, team options, and
 * arrays of object configs for support reinforcements, attack reinforcements and air towers.
 */
using System;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameModes;
using UnityEngine;

namespace Core.Shared.GameLogic.Configs
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "InGameModeTotalConfig", menuName = "Configs/OtherConfigs/InGameModeTotalConfig")]
    public class InGameModeTotalConfig : ScriptableObject
    {
        [SerializeField] public int StartMoneyCount;
        [SerializeField] public TeamMode.TeamModeOptions TeamOptions;
        [SerializeField] public GameObjectConfig[] SupportReinforcements;
        [SerializeField] public GameObjectConfig[] AttackReinforcements;
        [SerializeField] public GameObjectConfig[] AirTowers;

        /// <summary>
        /// Scans linearly for a config whose PlayFabId equals elementId and stops at the first
        /// match. An empty array returns false. configs and each entry's PlayFabId must be
        /// non-null, or the loop throws.
        /// </summary>
        public bool ContainsInConfigs(string elementId, GameObjectConfig[] configs)
        {
            foreach (var currentConfig in configs)
            {
                if (currentConfig.PlayFabId.Equals(elementId))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
