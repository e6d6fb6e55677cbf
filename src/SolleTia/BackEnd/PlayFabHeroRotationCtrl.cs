/*
 * Keeps the current hero rotation, a list of hero ids plus the server time when it expires, and
 * refreshes it from the PlayFab backend. Rotation data is first read from the player's read-only
 * data under the rotationInfo key. When that key is missing or the stored rotation has expired,
 * the requireHeroRotation cloud script is called, and its reply updates the same state. A
 * coroutine checks every 30 real-time seconds and requests a new rotation once the stored one has
 * expired outside a game. Logging out resets the state to NotGetted, so the next read-only data
 * update starts over.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using JetBrains.Annotations;

using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

namespace SolleTia.BackEnd
{
    public class PlayFabHeroRotationCtrl : MonoBehaviour
    {
        private const string RotationReadOnlyKey = "rotationInfo";

        /// <summary>
        /// Assigned in Start, so it stays unassigned until this component's Start has run.
        /// </summary>
        public static PlayFabHeroRotationCtrl Instance;

        public List<string> RotationCharacters { get; private set; }

        public DateTime TimeToSwitchRotation { get; private set; }

        /// <summary>
        /// NotGetted until a rotation is loaded, Getted once one is known, and NotAbleToBeGetted
        /// when the server reports no heroes for a rotation. The polling coroutine only acts in the
        /// Getted state.
        /// </summary>
        private RotationState RotationState;

        /// <summary>
        /// Raised after a valid rotation is read from read-only data and after every cloud script
        /// reply without an error field, whatever its status. It is not raised when the call itself
        /// fails through onError.
        /// </summary>
        public Action OnHeroRotationGetted;
    
        [UsedImplicitly]
        private void Start()
        {
            Instance = this;
            // Reset runs before any subscription, so RotationCharacters is an empty list rather
            // than null before data arrives.
            Reset();

            PlayFabUserInfoCtrl.onUpdateReadOnlyData += OnUpdateReadOnlyData;

            PlayFabLoginCtrl.onLogOut += Reset;

            Core.SharedSingletons.CoroutinesController.StartSimpleCoroutine(UpdateCoroutine());
        }

        private void OnUpdateReadOnlyData()
        {
            if (PlayFabUserInfoCtrl.userReadOnlyData == null || PlayFabUserInfoCtrl.userReadOnlyData.ContainsKey(RotationReadOnlyKey) == false)
            {
                // The server is asked only when nothing is loaded yet. With the key absent, a
                // Getted or NotAbleToBeGetted state is left as it is.
                if (RotationState == RotationState.NotGetted)
                {
                    RequireHeroRotation();
                }
                return;
            }

            var rotationInfo = HeroRotationInfo.Deserialize(PlayFabUserInfoCtrl.userReadOnlyData[RotationReadOnlyKey].Value);

            RotationCharacters = rotationInfo.heroes.ToList();
            TimeToSwitchRotation = rotationInfo.nextRotationTime.ToDateTimeFromJavaMilliseconds();

            // An expired stored rotation is not announced here. The cloud script is asked instead,
            // and its reply raises the event.
            if (PlayFabCtrl.ServerTime > TimeToSwitchRotation)
            {
                RequireHeroRotation();
            }
            else
            {
                RotationState = RotationState.Getted;
                OnHeroRotationGetted?.Invoke();
            }
        }

        private void Reset()
        {
            RotationCharacters = new List<string>();
            TimeToSwitchRotation = DateTime.MinValue;
            RotationState = RotationState.NotGetted;
        }

        private IEnumerator UpdateCoroutine()
        {
            while (true)
            {
                // Uses a real-time wait, so the 30 s pace holds even when Time.timeScale changes.
                yield return new WaitForSecondsRealtime(30);

                if (RotationState == RotationState.Getted &&
                    Core.Client.StatusManager.IsInGameState() == false &&
                    PlayFabCtrl.ServerTime > TimeToSwitchRotation)
                    RequireHeroRotation();
            }
        }

        private void RequireHeroRotation()
        {
            Action<ExecuteCloudScriptResult> onResult = (result) =>
            {
                if (result.Error != null)
                {
                    Debug.LogError(result.Error.StackTrace);
                }
                else
                {
                    var json = result.FunctionResult.ToString();
                    var j = PlayFab.Json.PlayFabSimpleJson.DeserializeObject<Dictionary<string, object>>(json);

                    // An unrecognised status changes no state, but the event below still fires.
                    switch (j["status"].ToString())
                    {
                        case "alreadyHasRotation":
                            this.RotationState = RotationState.Getted;
                            // Only the switch time is refreshed here; RotationCharacters keeps its
                            // current list.
                            TimeToSwitchRotation = long.Parse(j["nextRotationTime"].ToString()).ToDateTimeFromJavaMilliseconds();
                            break;
                        case "doesntHaveHeroForRotation":
                            this.RotationState = RotationState.NotAbleToBeGetted;
                            break;
                        case "grantNewRotation":
                            var rotationInfo = HeroRotationInfo.Deserialize(j["info"].ToString());
                            RotationCharacters = rotationInfo.heroes.ToList();
                            TimeToSwitchRotation = rotationInfo.nextRotationTime.ToDateTimeFromJavaMilliseconds();
                            this.RotationState = RotationState.Getted;
                            break;
                    }
                }

                OnHeroRotationGetted?.Invoke();
            };

            Action<PlayFabError> onError = (error) =>
            {
                Debug.LogError(error.ErrorMessage);
            };

            PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest()
            {
                FunctionName = "requireHeroRotation",
                SpecificRevision = 782
            }, onResult, onError, null);
        }

        public void ForceRequireRotation()
        {
            RequireHeroRotation();

            // The request is asynchronous, so this assignment runs before its reply arrives. A
            // later alreadyHasRotation or grantNewRotation reply replaces the time. Until then,
            // the coroutine treats the rotation as expiring 30 s from now.
            this.TimeToSwitchRotation = PlayFabCtrl.ServerTime.AddSeconds(30);
        }
    }

    class HeroRotationInfo
    {
        public long nextRotationTime;

        public string[] heroes;

        /// <summary>
        /// Fills nextRotationTime and heroes by matching JSON field names through
        /// PlayFabSimpleJson.
        /// </summary>
        public static HeroRotationInfo Deserialize(string playFabData)
        {
            return PlayFab.Json.PlayFabSimpleJson.DeserializeObject<HeroRotationInfo>(playFabData);
        }
    }
}
