/*
 * Parses a JSON settings string and publishes the result as the static Options instance.
 * UpdateGameOptions reads the "GameOptions" entry from PlayFabTitleDataCtrl.TitleData. It replaces
 * Options only when that entry exists, so Options stays null until the first such call. The
 * constructor overrides a default only for keys that are present.
 */
using System;
using PlayFab;
using PlayFab.Json;
using PlayFab.SharedModels;
using UnityEngine;

namespace SolleTia.BackEnd
{
    public class GameOptions
    {
        #region Properties

        public float CapturePointRoomOpenTime { get; } = 240;

        #endregion

        #region Keys

        private const string KEY_CAPTURE_POINT_ROOM_OPEN_TIME = "CPRoomOpenTime";

        #endregion

        #region Constructors

        public GameOptions(string jsonString)
        {
            try
            {
                var json = JsonWrapper.DeserializeObject<JsonObject>(jsonString);
                if (json.ContainsKey(KEY_CAPTURE_POINT_ROOM_OPEN_TIME))
                {
                    // Any deserialization or conversion failure is logged by the catch below, and
                    // the default of 240 stays in place.
                    CapturePointRoomOpenTime = Convert.ToSingle(json[KEY_CAPTURE_POINT_ROOM_OPEN_TIME]);
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        #endregion
        
        #region Static members

        public static GameOptions Options { get; private set; }

        public static void UpdateGameOptions()
        {
            if (PlayFabTitleDataCtrl.TitleData == null)
                return;

            if (!PlayFabTitleDataCtrl.TitleData.ContainsKey("GameOptions"))
                return;

            Options = new GameOptions(PlayFabTitleDataCtrl.TitleData["GameOptions"]);
        }

        #endregion
    }
}
