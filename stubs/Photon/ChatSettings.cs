// Stand-in for Photon Chat (ChatSettings): the chat app's settings asset, blank unless a settings file is shipped.
using UnityEngine;

namespace ExitGames.Client.Photon.Chat
{
    /// <summary>
    /// The chat settings asset, loaded once from Resources ("ChatSettingsFile") or made blank.
    /// </summary>
    public class ChatSettings : ScriptableObject
    {
        private static ChatSettings instance;

        public string AppId = "";

        public static ChatSettings Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = Resources.Load<ChatSettings>("ChatSettingsFile") ?? CreateInstance<ChatSettings>();
                }
                return instance;
            }
        }
    }
}
