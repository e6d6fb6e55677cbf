/*
 * The direction a time value runs in: increasing or decreasing.
 */
namespace Core.Shared.GameLogic
{
    public enum TimeType
    {
        Increasing,
        Decreasing
    }
}
