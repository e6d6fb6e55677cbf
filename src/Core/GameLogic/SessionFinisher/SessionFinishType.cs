/*
 * Kinds of condition that end a session: capture points, water amounts, or time.
 */
namespace Core.GameLogic.SessionFinisher
{
    public enum SessionFinishType
    {
        CapturePoints,
        CollectedWater,
        Water,
        Time,
    }
}
