/*
 * Fetches all title data, keeps it as a static dictionary, and then refreshes the systems that
 * read it, in a fixed order, before notifying listeners. On failure the error goes to the shared
 * handler, the callback gets the message, and the old data stays in place.
 */
using System;
using System.Collections.Generic;
using Core;
using SolleTia.CharacterUpgrades;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.SharedModels;
using UI;
using UI.UGUI;
using UnityEngine;

namespace SolleTia.BackEnd
{
    public class PlayFabTitleDataCtrl : MonoBehaviour
    {
        public static Action onTitleDataUpdated; // вызывается после обновления данных переменных

        /// <summary>
        /// Данные подгруженны с сервера и передоставленны как только для чтения;
        /// </summary>
        public static Dictionary<string, string> TitleData => titleData;
        /// <summary>
        /// Starts empty rather than null, so ContainsKey checks are valid before the first fetch.
        /// </summary>
        private static Dictionary<string, string> titleData = new Dictionary<string, string>();

        public static void UpdateTitleData(Action<bool, string> callBack)
        {
            var titleDataReq = new GetTitleDataRequest();

            Action<GetTitleDataResult> onSuccess = (result) => {
                // Replaces the whole dictionary, so keys missing from the new response are gone.
                titleData = result.Data;
                // These refreshes read TitleData, so they must run after the assignment above.
                LevelingSystem.UpdateLevels();
                ChipsUpgradeSystem.UpdateChipsSystem();
                UpgradeItems.UpdateUpgradeSystem();
                UnlockableItemsManager.LoadGameplayItemsData();
                GameOptions.UpdateGameOptions();
                // The caller's callback runs before the global onTitleDataUpdated event.
                callBack?.Invoke( true, null);
                onTitleDataUpdated?.Invoke();
            };

            Action<PlayFabError> resque;
            resque = delegate ( PlayFabError error ) {
                PlayFabErrorCtrl.onError(error);
                callBack?.Invoke ( false, error.ErrorMessage );
            };

            PlayFabClientAPI.GetTitleData (
                titleDataReq,
                onSuccess,
                resque
            );
        }

    }
}
