using Newtonsoft.Json;
using UnityEngine;

namespace Core.Metrica
{
    /// <summary>
    /// Keeps the interim result of the running battle in PlayerPrefs, so it outlives the session
    /// until the final battle-finish event has been reported and ClearAll drops it.
    /// </summary>
    public static class GameStateManager
    {
        private const string BATTLE_FINISH_RESULT_KEY = "GameStateManager_BattleFinishResult";

        /// <summary>
        /// Set when the player leaves the battle with the exit button.
        /// </summary>
        public static bool IsLeaveButton { get; set; }

        public static void SetBattleFinishResult(string battleId, string playerResult, int duration, string hero,
            int damage, int kills, int deaths, string gameMode, string finishReason, string endType,
            int placeInTeam, int xpReward, int softReward)
        {
            var result = new BattleFinishResult
            {
                BattleId = battleId,
                PlayerResult = playerResult,
                Duration = duration,
                Hero = hero,
                Damage = damage,
                Kills = kills,
                Deaths = deaths,
                GameMode = gameMode,
                FinishReason = finishReason,
                EndType = endType,
                PlaceInTeam = placeInTeam,
                XpReward = xpReward,
                SoftRaward = softReward,
            };

            PlayerPrefs.SetString(BATTLE_FINISH_RESULT_KEY, JsonConvert.SerializeObject(result));
        }

        public static void ClearAll()
        {
            PlayerPrefs.DeleteKey(BATTLE_FINISH_RESULT_KEY);
            IsLeaveButton = false;
        }
    }
}
