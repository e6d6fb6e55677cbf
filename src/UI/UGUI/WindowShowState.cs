namespace UI.UGUI
{
    /// <summary>
    /// ResultNotReady means the decision is still pending.
    /// </summary>
    public enum WindowShowState
    {
        ShouldBeShown = 0,
        ShouldBeNotShown = 1,
        ResultNotReady = 2,
    }
}
