// Stand-in for the Photon networking names (namespace Photon): the player's online state as the friend status values carry it.
namespace Photon
{
    /// <summary>
    /// A Photon player; only its online-state enum is used. The values are those of the chat
    /// service's friend status (ExitGames.Client.Photon.Chat.ChatUserStatus).
    /// </summary>
    public class PhotonPlayer
    {
        public enum UserState
        {
            offline = 0,
            online = 2,
        }
    }
}
