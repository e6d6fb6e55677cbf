/*
 * Keeps a static region code chosen in Awake from the system language: Chinese variants pick Asia,
 * and every other language picks Europe. GetRegionString maps the code to display text, localised
 * for Europe and North America and the literal "Asia" for Asia, and any unknown code falls back to
 * North America. GetRegionChatName builds a chat channel name from the system language and logs
 * only when that name changes.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace UI.UGUI
{
    public class RegionSelection :  MonoBehaviour
    {
        /// <summary>
        /// The codes are spaced 0, 10 and 20 and are only compared in the switch.
        /// </summary>
        private const int REGION_EU = 0;
        private const int REGION_ASIA = 10;
        private const int REGION_NA = 20;

        /// <summary>
        /// Static and 0 (Europe) by default, so it reads as Europe until an Awake sets it.
        /// </summary>
        protected static int _currentRegion = 0;

        public static string GetRegionString()
        {
            switch (_currentRegion)
            {
                case REGION_EU:
                    return Localization.Get("login_screen_server_europe", true);
                case REGION_ASIA:
                    return "Asia";
                case REGION_NA:
                    return Localization.Get("login_screen_server_north_america", true);
                default:
                    return Localization.Get("login_screen_server_north_america", true);
            }
        }

        static string lastChatId = string.Empty;

        public static string GetRegionChatName()
        {
            // For example, an English system language gives "Chat_English".
            string current = $"Chat_{Application.systemLanguage.ToString()}";

            // lastChatId is static, so the log line appears on the first call and whenever the
            // name changes.
            if(lastChatId != current)
            {
                lastChatId = current;
                Debug.Log($"Connect to regional chat = {current}");
            }

            return current;
        }

        static bool IsChina()
        {
            return Application.systemLanguage == SystemLanguage.ChineseSimplified ||
                   Application.systemLanguage == SystemLanguage.ChineseTraditional ||
                   Application.systemLanguage == SystemLanguage.Chinese;
        }
        // Use this for initialization
        [UsedImplicitly]
        private void Awake()
        {
            // Runs on each Awake and overwrites any earlier choice.
            _currentRegion = IsChina() ? REGION_ASIA : REGION_EU;
        }
    }
}
