using Core;
using Core.Matchmaking;
using Core.ScenesLoading;
using Core.Shared.GameLogic.Aspects.Configs;
using Network.Logins;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Internal;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests.Start
{
    public class StartTests
    {
        [Fact]
        public void InitSceneRegistersTheServices()
        {
            TestWorld.Reset();
            // As in a new process: PhotonNet keeps the first instance it sees.
            PhotonNet.This = null;

            global::Start.Program.Run(4);

            Assert.Equal("frontend", SceneManager.GetActiveScene().name);
            Assert.Same(Object.FindObjectOfType<PlayFabSessionController>(), Client.PlayFabSessionController);
            Assert.Same(Object.FindObjectOfType<ScenesManagerClient>(), Client.ScenesManager);
            Assert.Same(Object.FindObjectOfType<UnityNetworkControllerClient>(), Client.UnityNetworkController);
            Assert.Same(Object.FindObjectOfType<CustomNetworkManager>(), Client.UnityNetworkController.CustomNetworkManager);
            Assert.NotNull(Client.MatchmakingController);
            Assert.Same(Object.FindObjectOfType<ConfigsContainer>(), SharedSingletons.ConfigsContainer);
            Assert.NotNull(GameConfigsContainer.Instance);
            Assert.Same(Object.FindObjectOfType<CoroutinesController>(), SharedSingletons.CoroutinesController);
            Assert.Same(Object.FindObjectOfType<PhotonNet>(), PhotonNet.This);
        }

        [Fact]
        public void GuestSignsInWithANewDeviceIdAndAgainWithTheSavedOne()
        {
            TestWorld.Reset();

            global::Start.Program.Run(60);

            Assert.True(PlayFabCtrl.IsLogged);
            Assert.Equal(PlayFabStandIn.CurrentPlayFabId, PlayFabCtrl.PlayFabId);
            Assert.True(DeviceIdController.HasCurrentDeviceId());
            // The profile loaded and the chat connected with the token it got.
            Assert.True(PlayFabBasicLoader.Instance.IsAbleToUpdateUserData());
            Assert.True(PhotonChatCtrl.IsReady());
            var deviceId = DeviceIdController.GetCurrentDeviceId();
            var playFabId = PlayFabCtrl.PlayFabId;

            // A second run: the engine and the back end start anew; saved data, the back end's
            // store among it, stays, so the saved device id signs into the same account.
            FrameLoop.Reset();
            PlayFabStandIn.Reset();
            global::Start.Program.Run(30);

            Assert.True(PlayFabCtrl.IsLogged);
            Assert.Equal(deviceId, DeviceIdController.GetCurrentDeviceId());
            Assert.Equal(playFabId, PlayFabCtrl.PlayFabId);
        }
    }
}
