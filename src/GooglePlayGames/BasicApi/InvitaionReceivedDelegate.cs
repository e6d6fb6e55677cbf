namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Handler for multiplayer invitations.
    /// </summary>
    /// <param name="invitation">Invitation.</param>
    public delegate void InvitationReceivedDelegate(GooglePlayGames.BasicApi.Multiplayer.Invitation invitation,
        bool shouldAutoAccept);
}
