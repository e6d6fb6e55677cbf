/*
 * Works the friends and chat panel through its buttons. Two guests invite the original player by
 * name, and that player accepts them one at a time; a friend's row then opens the private chat.
 * The public tab shows a message sent to the region channel and sends what is typed into it.
 * Players are switched by signing out and back in with a new or saved device id, and back-end
 * answers arrive on later frames, so each action is followed by frames or RunUntil.
 */
using System.Linq;
using Network.Logins;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Social
{
    public class FriendsPanelTests
    {
        /// <summary>
        /// The friends and chat panel, opened by the friends button over the menu.
        /// </summary>
        private static FriendsPanel OpenFriends()
        {
            // The panel is read from MatchingUIController after the overlay button is clicked and
            // two frames have run.
            WindowManager.GetWindow<FriendsOverlayPanel>().OnClick();
            FrameLoop.Run(2);
            return MatchingUIController.FriendsPanel;
        }

        private static bool Shows(Component row, string text)
        {
            // True when any Text under the row, at any depth, has exactly this text.
            return row.GetComponentsInChildren<Text>().Any(label => label.text == text);
        }

        [Fact]
        public void TwoPlayersWhoTypedThisPlayersNameAreAcceptedOneAfterTheOtherAndAFriendsRowOpensThePrivateChat()
        {
            TestWorld.Menu();
            var me = PlayFabCtrl.PlayFabId;
            var myName = PlayFabCtrl.UserName;
            var myDevice = DeviceIdController.GetCurrentDeviceId();
            // Each pass signs in as a new guest and sends this player a friend invite by name, so
            // two invites wait for the original account.
            var senders = new string[2];
            for (var i = 0; i < senders.Length; i++)
            {
                senders[i] = TestWorld.NewGuest();
                var friends = OpenFriends();
                friends.OnAddButtonPressed();
                var window = friends.inviteConfirmWindow;
                Assert.True(window.gameObject.activeInHierarchy);
                TestWorld.Widget<InputField>(window, "input").text = myName;
                window.OnConfirm();
                FrameLoop.Run(5);
            }

            var panel = TestWorld.SignOut();
            // The saved device id is restored before the existing-device login, so the sign-in
            // goes back to the first account instead of the last guest.
            DeviceIdController.SetCurrentDeviceId(myDevice);
            panel.OnExistDeviceIdLogin();
            TestWorld.RunUntil(() => PlayFabCtrl.PlayFabId == me && PlayFabFriendsCtrl.IncomingInvitesCount() == 2);
            var invites = OpenFriends().invitesSectionHeader;
            for (var accepted = 1; accepted <= senders.Length; accepted++)
            {
                // Takes the first invite row each pass; after pass 1 the wait expects one friend
                // and one invite, and after pass 2 two friends and none.
                var row = invites.GetComponentsInChildren<FriendUnit>().First();
                row.OnAddButtonPressed();
                TestWorld.RunUntil(() => PlayFabFriendsCtrl.friendList.Count == accepted && PlayFabFriendsCtrl.IncomingInvitesCount() == senders.Length - accepted);
                FrameLoop.Run(2);
            }

            Assert.All(senders, sender => Assert.True(PlayFabFriendsCtrl.ContainsFriend(sender)));
            Assert.Equal(0, PlayFabFriendsCtrl.IncomingInvitesCount());
            var friendRows = MatchingUIController.FriendsPanel.friendsSectionHeader.GetComponentsInChildren<FriendUnit>();
            Assert.Equal(2, friendRows.Length);

            // A friend's row chooses that friend for the private chat.
            friendRows[1].GetComponent<Button>().onClick.Invoke();
            Assert.Equal(friendRows[1].UserName, MatchingUIController.FriendsPanel.PrivateChatName.text);
            Assert.True(MatchingUIController.FriendsPanel.privateChatPanel.gameObject.activeInHierarchy);
        }

        [Fact]
        public void ThePublicTabShowsAMessageFromTheRegionAsARowAndSendsWhatIsTyped()
        {
            // TestWorld.Reset does not touch the chat, so it is logged out here before the program
            // starts again.
            PhotonChatCtrl.LogOut();
            TestWorld.Menu();
            var friends = OpenFriends();
            // Switching to the private tab and back to the public one must log no exception.
            Assert.Equal(0, TestWorld.Exceptions(() =>
            {
                friends.OnPrivateChat();
                friends.OnPublicChat();
            }));
            var publicTab = friends.GetComponentInChildren<ChatPanelBase>();
            Assert.Equal("PublicChatPanel", publicTab.GetType().Name);

            // Another player in the region's chat writes, as that player's game sends it.
            var region = RegionSelection.GetRegionChatName();
            var rival = new ChatDevice("rival-id", region);
            // The message is built with the game's own Message type and filtered array, so it
            // arrives in the format the panel reads.
            rival.Client.PublishMessage(region, new PhotonChatCtrl.Message("Rival", "rival-id", "hi all", "hi all").ToFilteredArray());
            FrameLoop.Run(2);
            Assert.Single(publicTab.GetComponentsInChildren<FrontendChatMessageUIHandler>(), row => Shows(row, "hi all"));

            publicTab.GetComponentInChildren<InputField>().text = "hello from the panel";
            publicTab.OnSend();
            FrameLoop.Run(2);
            // Pumps the rival's client so that it receives the message sent from the panel;
            // ChatDevice joins its parts with "|", so the text comes first.
            rival.Client.Service();

            Assert.Single(publicTab.GetComponentsInChildren<FrontendChatMessageUIHandler>(), row => Shows(row, "hello from the panel"));
            Assert.Contains(rival.Received, message => message.StartsWith("hello from the panel|"));
            // Sending also empties the input field.
            Assert.Equal(string.Empty, publicTab.GetComponentInChildren<InputField>().text);
            rival.Client.Disconnect();
        }
    }
}
