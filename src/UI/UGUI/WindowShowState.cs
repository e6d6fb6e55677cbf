namespace UI.UGUI
{
    /// <summary>
    /// ResultNotReady means the decision is still pending. The other names that windows use say
    /// the same as ShouldBeShown or ShouldBeNotShown.
    /// </summary>
    public enum WindowShowState
    {
        ShouldBeShown = 0,
        ShouldBeNotShown = 1,
        ResultNotReady = 2,
        ReadyToShow = ShouldBeShown,
        Show = ShouldBeShown,
        Active = ShouldBeShown,
        CanShowImmediately = ShouldBeShown,
        DontShow = ShouldBeNotShown,
        NotActive = ShouldBeNotShown,
        Close = ShouldBeNotShown,
        Forbidden = ShouldBeNotShown,
    }
}
