namespace UI.UGUI
{
    /// <summary>
    /// Team numbers of a match room; the blue team is team 0.
    /// </summary>
    public enum PhotonMatchTeamBase
    {
        BLUE = 0,
    }
}
