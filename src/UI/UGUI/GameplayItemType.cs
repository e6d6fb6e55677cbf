/*
 * Kinds of gameplay item, numbered 0 to 6 from ability through base part.
 */
namespace UI.UGUI
{
    public enum GameplayItemType
    {
        AbilityType = 0,
        ReinforcementType = 1,
        TowerType = 2,
        CharacterType = 3,
        MapType = 4,
        GunType = 5,
        BasePartType = 6,
    }
}
