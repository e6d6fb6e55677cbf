/*
 * Game mode asset that pairs a MatchType with a mode prefab and an equip filter. The filter is a
 * struct of four availability flags for towers, reinforcements, consumables and abilities.
 */
using Core.Matchmaking;
using UnityEngine;

namespace Core.Shared.GameLogic.Configs
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "GameModeContainer", menuName = "Configs/OtherConfigs")]
    public class GameModeConfig : ScriptableObject
    {
        [SerializeField] 
        public MatchType MatchType;

        [SerializeField] 
        public GameObject ModePrefab;
        
        [SerializeField]
        public GameModeEquipFilter EquipFilter;
    }

    /// <summary>
    /// Because this is a struct, default(GameModeEquipFilter) has all four flags false; the Default
    /// property is what gives the all-true filter.
    /// </summary>
    [System.Serializable]
    public struct GameModeEquipFilter
    {
        public bool TowersIsAvailable;
        public bool ReinforcementsIsAvailable;
        public bool ConsumablesIsAvailable;
        public bool AbilitiesIsAvailable;

        /// <summary>
        /// Each read builds a new value, so changing the result does not affect later reads.
        /// </summary>
        public static GameModeEquipFilter Default => new GameModeEquipFilter
        {
            TowersIsAvailable = true, 
            ReinforcementsIsAvailable = true, 
            ConsumablesIsAvailable = true,
            AbilitiesIsAvailable = true
        };
    }
}
