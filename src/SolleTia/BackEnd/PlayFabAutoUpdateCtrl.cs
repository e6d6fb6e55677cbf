/*
 * A component that keeps title data and a client-to-server clock offset current. On Awake it
 * starts a loop that waits 900 seconds and then, if the player is logged in, refreshes title data
 * and server time. It also refreshes server time whenever PlayFabCtrl raises onLoadBasic. The
 * other code reads CorrectorSpan and ServerTimeGeted statically.
 */
using System;
using System.Collections;

using JetBrains.Annotations;

using PlayFab.ClientModels;

using UnityEngine;

namespace SolleTia.BackEnd
{
    public class PlayFabAutoUpdateCtrl : MonoBehaviour
    {
        protected const float AUTO_UPDATE_DELAY = 900f;

        protected Coroutine autoUpdateCoroutine;

        public static bool ServerTimeGeted { get; protected set; }

        /// <summary>
        /// Server time minus local UTC time at the moment the answer arrived, so DateTime.UtcNow +
        /// CorrectorSpan approximates server time.
        /// </summary>
        public static TimeSpan CorrectorSpan { get; protected set; }

        [UsedImplicitly]
        protected void Awake()
        {
            StartAutoUpdate();
            // Subscribing to a static event; OnDestroy removes the handler so a destroyed instance
            // is not called later.
            PlayFabCtrl.onLoadBasic += OnLoadBasic;
        }

        [UsedImplicitly]
        protected void OnDestroy()
        {
            PlayFabCtrl.onLoadBasic -= OnLoadBasic;
        }

        protected void OnLoadBasic()
        {
            UpdateServerTime();
        }

        protected void StartAutoUpdate()
        {
            // Stopping any previous loop first keeps at most one refresh loop per component.
            if (autoUpdateCoroutine != null)
            {
                StopCoroutine(autoUpdateCoroutine);
                autoUpdateCoroutine = null;
            }
            autoUpdateCoroutine = StartCoroutine(AutoUpdateCoroutine());
        }

        protected IEnumerator AutoUpdateCoroutine()
        {
            while (true)
            {
                // The wait comes before the check, so the first periodic refresh happens 900
                // seconds (15 minutes) after start, not immediately.
                yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(AUTO_UPDATE_DELAY));
                if (PlayFabCtrl.IsLogged)
                {
                    PlayFabTitleDataCtrl.UpdateTitleData(null);
                    UpdateServerTime();
                    yield return null;
                }
            }
        }

        protected void UpdateServerTime()
        {
            Action<GetTimeResult> success = delegate (GetTimeResult result)
            {
                // Example: if the server says 12:00:05 and local UTC is 12:00:00, the offset is +5
                // seconds.
                CorrectorSpan = result.Time - DateTime.UtcNow;
                ServerTimeGeted = true;
            };
            // Failures only go to the shared error handler; the previous CorrectorSpan and
            // ServerTimeGeted stay as they were.
            Action<PlayFab.PlayFabError> failure = (Action<PlayFab.PlayFabError>) PlayFabErrorCtrl.onError;
            PlayFab.PlayFabClientAPI.GetTime(new GetTimeRequest(), success, failure);
        }
    }
}
