namespace UI.UGUI
{
    /// <summary>
    /// Friend presence as the chat service reports it (PhotonChatCtrl.GetFriendStatus).
    /// </summary>
    public static class FriendInfoController
    {
        public static class OnlineStatus
        {
            public const int Online = 2;
        }
    }
}
