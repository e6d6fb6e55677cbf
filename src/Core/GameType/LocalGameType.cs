/*
 * Game-type strategy for playing against a server on a host and port taken from the session's
 * connection data. Connecting starts with a PlayFab username/password login and then a title-data
 * refresh. It ends with a connect to the local server whether or not either step succeeded. The
 * server then sends a matchmake message carrying a player id, which is kept in memory and also
 * persisted in PlayerPrefs under a revision-scoped key.
 */
using System;
using System.Collections;
using Core.Configs;
using Core.Matchmaking;
using SolleTia.BackEnd;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Internal;
using Shared.Core;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.GameType
{
    public class LocalGameType : IGameType
    {
        private string fakePlayFabId;

        /// <summary>
        /// The key embeds the local configs' PlayerPrefs revision. An id stored under an older
        /// revision is therefore not read back after the revision changes.
        /// </summary>
        private string PlayFabIdKey => $"PlayFabId-{LocalGameConfigsHandler.GetPlayerPrefsRevision()}";

        public void TryConnectToServer()
        {
            // On a successful login only the title data is refreshed. The actual connect happens
            // later, in UpdateTitleCallback.
            Action<LoginResult> loginCallback = (loginResult) => PlayFabTitleDataCtrl.UpdateTitleData(UpdateTitleCallback);

            LoginWithPlayFabRequest request = new LoginWithPlayFabRequest()
            {
                TitleId = PlayFabSettings.TitleId,
                Username = Client.PlayFabSessionController.Login,
                Password = Client.PlayFabSessionController.Password
            };
            // A login failure skips the title-data refresh but still connects, so the local game
            // goes ahead without a PlayFab session.
            PlayFabClientAPI.LoginWithPlayFab(request, loginCallback, (error) => {Debug.LogError("Error while authenticat in local game type! There may be errors on finishing game!!!"); ConnectToLocalServer();}, null, null);
        }

        public void Find(Action<ServerData> completeFindGameServerAction, MatchType? matchType = null, bool delayFirst = true, float startFindDelay = 0f)
        {
            throw new NotSupportedException("ATATATA не забыть реализовать");
        }

        public void FindCustomGame(Action<ServerData> completeFindGameServerAction, float delayNullFindServerResult = 0f, MatchType? matchType = null)
        {
            throw new NotSupportedException("ATATATA не забыть реализовать");
        }

        public void FindPartyGame(Action<ServerData> completeFindGameServerAction, bool delayFirst = true, float startFindDelay = 0f, MatchType? matchType = null)
        {
            throw new NotSupportedException("ATATATA не забыть реализовать");
        }

        private void UpdateTitleCallback(bool result, string s)
        {
            // A failed refresh is only logged. Connecting continues either way.
            if (!result)
            {
                Debug.LogError("Cant get player title data!!! There may be some errors while finishin game!!!");
            }
            ConnectToLocalServer();
        }

        public void StartMatchmake(MatchType? matchType = null)
        {
            // No search takes place here. The call logs and then connects directly to the
            // configured local host and port.
            Debug.LogError("You use local game server matchmaking");
            ConnectToLocalServer();
        }

        private void ConnectToLocalServer()
        {
            Client.UnityNetworkController.ConnectToServer(Client.PlayFabSessionController.PlayFabConnectionData.LocalHost, Client.PlayFabSessionController.PlayFabConnectionData.LocalPort, string.Empty);
        }

        public string GetConnectedPlayerPlayFabId()
        {
            return PlayerPrefs.GetString(PlayFabIdKey);
        }

        public void SendAuthenticateConnection()
        {
        }

        public void OnMatchmaked(NetworkMessage networkMessage)
        {
            LocalMatchmakeMessage message = networkMessage.ReadMessage<LocalMatchmakeMessage>();
            fakePlayFabId = message.FakePlayFabId;
            // Persisting the id lets GetConnectedPlayerPlayFabId return it through PlayerPrefs.
            // GetGameUserPlayFabId returns the in-memory copy instead, which stays null until this
            // method has run in the current session.
            PlayerPrefs.SetString(PlayFabIdKey, message.FakePlayFabId);
            Client.UnityNetworkController.UserLoaded();
        }

        public string GetGameUserPlayFabId()
        {
            return fakePlayFabId;
        }

        public void OnReconnectSceneReady(NetworkMessage networkMessage)
        {
            SharedSingletons.CoroutinesController.StartSimpleCoroutine(WaitUntilSceneLoaded(networkMessage));
        }

        /// <summary>
        /// Polls once per frame until the additive scene reports loaded, then replies on the
        /// connection the message arrived on. Without the wait, the server would be told the scene
        /// is ready before it exists.
        /// </summary>
        private IEnumerator WaitUntilSceneLoaded(NetworkMessage networkMessage)
        {
            while (!Client.ScenesManager.IsAdditiveSceneLoaded)
            {
                yield return null;
            }
            Client.UnityNetworkController.SendSceneReady(networkMessage.conn);
        }

        public MatchType GetCurrentGameMatchType()
        {
            // The match type comes from the static connection data rather than from any
            // matchmaking result.
            return Client.PlayFabSessionController.PlayFabConnectionData.GameMode;
        }

        public bool IsNeedInstantiateGameResources()
        {
            return true;
        }

        public void AbortPartyMatchmaking()
        {
        }
    }
}
