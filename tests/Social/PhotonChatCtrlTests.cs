using System.Collections.Generic;
using Game.Tests.Economy;
using ExitGames.Client.Photon.Chat;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using Xunit;

namespace Game.Tests.Social
{
    public class PhotonChatCtrlTests
    {
        private static void SignInWithChatToken(string deviceId)
        {
            SignedIn.Player(deviceId);
            // The chat app id is the ChatSettings asset's field.
            ChatSettings.Instance.AppId = "chat-app";
            var gotToken = false;
            PlayFabCtrl.GetPhotonToken(ok => gotToken = ok);
            FrameLoop.Run(10);
            Assert.True(gotToken);
        }

        [Fact]
        public void ConnectsWithThePlayFabTokenAndAPublishedMessageReachesTheRegionChannel()
        {
            TestWorld.Reset();
            PhotonChatCtrl.LogOut();
            GameState.OnLaunchFrontend();
            SignInWithChatToken("chat-device-1");
            new GameObject("Chat").AddComponent<PhotonChatCtrl>();
            FrameLoop.Run(1);

            PhotonChatCtrl.Connect();
            FrameLoop.Run(3);

            Assert.True(PhotonChatCtrl.IsReady());
            Assert.True(PhotonChatCtrl.publicChatChanel.InChanel());
            var received = new List<string>();
            PhotonChatCtrl.publicChatChanel.onNewMessage += (msg, chanel) => received.Add(msg.censoredMessage);
            PhotonChatCtrl.publicChatChanel.SendMessage("hello");
            FrameLoop.Run(2);

            Assert.Equal(new[] { "hello" }, received);
            Assert.Equal(RegionSelection.GetRegionChatName(), PhotonChatCtrl.publicChatChanel.chanelName);
        }
    }
}
