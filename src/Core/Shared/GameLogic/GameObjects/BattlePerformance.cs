/*
 * Snapshots graphics quality and lobby id at construction. On the first game-finished event it
 * unsubscribes itself and reports average, minimum and median FPS with average and maximum ping,
 * each truncated to an int.
 */
using static Core.Client;
using Core.Metrica;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    public class BattlePerformance
    {
        private static global::Core.Shared.GameLogic.DataContainers.GameDataContainer Data => global::Core.Client.Game.Data;

        public int AvgFps;
        public int MinFps;
        public int MedianFps;
        public int AvgPing;
        public int MaxPing;
        public string LobbyId;
        public string GraphicSettings;

        public BattlePerformance()
        {
            LobbyId = UnityNetworkController.ConnectionControllerClient.LobbyId;
            // Looks up the display name of the active quality level by its index in
            // QualitySettings.names.
            GraphicSettings = QualitySettings.names[QualitySettings.GetQualityLevel()];
            Data.ModeData.SessionFinisher.OnGameFinished += GameFinished;
        }

        protected void GameFinished(Team team)
        {
            // Removed before reporting, so a repeated finish event sends nothing more.
            Data.ModeData.SessionFinisher.OnGameFinished -= GameFinished;
            ResultBattle();
        }

        protected void ResultBattle()
        {
            AvgFps = (int)HUDFPS.GetAvgFps();
            MinFps = (int) HUDFPS.MinFps();
            MedianFps = (int) HUDFPS.MedianFps();
            AvgPing = (int) HUDPing.GetAvgPing();
            MaxPing = (int) HUDPing.MaxPing();
            
            Core.Metrica.Metrica.ReportEventBattlePerformance(AvgFps, MinFps, MedianFps, AvgPing, MaxPing, LobbyId, GraphicSettings);
        }
    }
}
