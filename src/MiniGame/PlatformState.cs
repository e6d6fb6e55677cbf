/*
 * Movement phases of MovingPlatform, from idle through entering the field to sliding out.
 */
namespace MiniGame
{
    public enum PlatformState
    {
        Stopped,
        Started,
        AllShowed,
        Moved,
    }
}
