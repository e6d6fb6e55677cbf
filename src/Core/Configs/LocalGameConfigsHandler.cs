/*
 * Lazily supplies a prefs revision number: the first request calls ReadLocalGameConfigs, which
 * sets it to 0, and later requests return that cached value.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace Core.Configs
{
    public static class LocalGameConfigsHandler
    {
        /// <summary>
        /// -1 means the configs have not been read yet.
        /// </summary>
        private static int playerPrefsRevision = -1;

        public static int GetPlayerPrefsRevision()
        {
            if (playerPrefsRevision == -1)
            {
                ReadLocalGameConfigs();
            }

            return playerPrefsRevision;
        }

        private static void ReadLocalGameConfigs()
        {
            playerPrefsRevision = 0;
        }

        /// <summary>
        /// Strips every space and the "PlayFabIdPrefs:" label, then parses the rest, e.g.
        /// "PlayFabIdPrefs: 12" gives 12. A parse failure or null input is logged and yields 0.
        /// </summary>
        private static int GetPrefsRevision(string revisionLine)
        {
            try
            {
                string trimmedStr = revisionLine.Replace(" ", string.Empty);
                return int.Parse(trimmedStr.Replace("PlayFabIdPrefs:", string.Empty));    
            }
            catch (System.Exception e)
            {
                Debug.LogError($"Error while read config: {e.Message}");
                return 0;
            }
            
        }
    }

}
