/*
 * Typed wrappers that store and read single PlayerPrefs values under fixed keys. The values are
 * the last game lobby id, plus counters, a build version and float values tied to a rate-us
 * prompt. Getters return the PlayerPrefs defaults (an empty string, 0 or 0f) for keys never saved.
 * Each pair of methods shares one key string, so renaming a key in only one of the pair breaks the
 * round trip.
 */
using UnityEngine;

namespace Core {
    public class PlayerPrefsHandler {
        public void SaveLastGameLobbyId(string lobbyId) {
            PlayerPrefs.SetString("LastServerLobbyId", lobbyId);
        }
        
        /// <summary>
        /// Writes an empty string rather than deleting the key, so PlayerPrefs.HasKey stays true
        /// after a clear.
        /// </summary>
        public void ClearLastGameLobbyId() {
            PlayerPrefs.SetString("LastServerLobbyId", string.Empty);
        }

        public string GetLastGameLobbyId() {
            return PlayerPrefs.GetString("LastServerLobbyId");
        }
        
        public void SaveShowInCurrentBuild(int showInCurrentBuild) {
            PlayerPrefs.SetInt("ShowInCurrentBuild", showInCurrentBuild);
        }
        
        public int GetShowInCurrentBuild() {
            return PlayerPrefs.GetInt("ShowInCurrentBuild");
        }
        
        public void SaveCountShowRateUs(int countShowRateUs) {
            PlayerPrefs.SetInt("CountShowRateUs", countShowRateUs);
        }
        
        public int GetCountShowRateUs() {
            return PlayerPrefs.GetInt("CountShowRateUs");
        }
        
        public void SaveBuildVersionRateUs(string buildVersionRateUs) {
            PlayerPrefs.SetString("BuildVersionRateUs", buildVersionRateUs);
        }
        
        public string GetBuildVersionRateUs() {
            return PlayerPrefs.GetString("BuildVersionRateUs");
        }
        
        public void SaveBlockDataShowRateUs(float blockDataShowRateUs) {
            PlayerPrefs.SetFloat("BlockDataShowRateUs", blockDataShowRateUs);
        }
        
        public float GetBlockDataShowRateUs() {
            return PlayerPrefs.GetFloat("BlockDataShowRateUs");
        }
        
        public void SaveBlockDataInYearRateUs(float blockDataInYearRateUs) {
            PlayerPrefs.SetFloat("BlockDataInYearRateUs", blockDataInYearRateUs);
        }
        
        public float GetBlockDataInYearRateUs() {
            return PlayerPrefs.GetFloat("BlockDataInYearRateUs");
        }
    }
}
