/*
 * Sources of an exclusive item. NotSetted = 0 is the default when none is assigned.
 */
namespace UI.UGUI
{
    public enum ExclusiveItemProvider
    {
        NotSetted = 0,
        DailyReward = 1,
        LegendaryRank = 2,
        YouTube = 3,
        MobCrush = 4,
        Premium = 5,
        VK = 6,
    }
}
