/*
 * Serializable gun quality tiers. Unity stores enums by their numeric value, so keep these numbers
 * stable.
 */
namespace Core.GameLogic.Aspects.Visuals
{
    [System.Serializable]
    public enum GunQualityEnum
    {
        Rusted = 0,
        Metal = 10,
        Golden = 20,
    }
}
