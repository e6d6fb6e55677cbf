/*
 * Chooses whether statistics are collected, with zero meaning they are not.
 */
namespace Core.Shared.GameLogic.Aspects.Configs
{
    public enum RecordStatistics
    {
        DoNotCollect = 0,
        Collect = 1
    }
}
