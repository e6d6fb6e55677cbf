/*
 * Serializable inventory sections, numbered from zero: abilities, reinforcements and towers.
 */
namespace Core.Shared.GameLogic.Aspects.Configs
{
    [System.Serializable]
    public enum InventoryType
    {
        Abilities = 0,
        Reinforcements = 1,
        Towers = 2
    }
}
