namespace Scripts.Core.GameLogic.Aspects
{
    /// <summary>
    /// Capture state of a water bottle; sent over the network as a byte.
    /// </summary>
    public enum WaterBottleState : byte
    {
        None = 0,
        NotCaptured = 1,
        Team0CaptureProgress = 2,
        Team1CaptureProgress = 3,
        InBattle = 4,
        ForceCollectible = 5,
        Undefined = 6,
    }
}
