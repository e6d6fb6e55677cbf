/*
 * Checks that after a fresh sign-in the chat controller is connected and in the region's channel,
 * and that a message it sends comes back through that channel's new-message event.
 */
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
        [Fact]
        public void ConnectsWithThePlayFabTokenAndAPublishedMessageReachesTheRegionChannel()
        {
            PhotonChatCtrl.LogOut();
            TestWorld.Menu();

            Assert.True(PhotonChatCtrl.IsReady());
            Assert.True(PhotonChatCtrl.publicChatChanel.InChanel());
            var received = new List<string>();
            // The censored text is compared, so "hello" must pass the filter unchanged.
            PhotonChatCtrl.publicChatChanel.onNewMessage += (msg, chanel) => received.Add(msg.censoredMessage);
            PhotonChatCtrl.publicChatChanel.SendMessage("hello");
            FrameLoop.Run(2);

            Assert.Equal(new[] { "hello" }, received);
            Assert.Equal(RegionSelection.GetRegionChatName(), PhotonChatCtrl.publicChatChanel.chanelName);
        }
    }
}
