/*
 * Checks the workshop's slot counts, ready items, queue timing and lobby buttons against workshop
 * settings and progress written into title data and read-only user data. The user data is
 * refreshed after each write, and frames are run so the workshop controller and panels pick up the
 * new state. SignInWithAChip builds the common start for three of the tests: a player in the lobby
 * and one producible chip whose workshop info each test extends. The timing test sleeps on the
 * real clock, because the ready times are measured against server time.
 */
using System.Collections.Generic;
using PlayFab.ClientModels;
using PlayFab.Internal;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Economy
{
    public class WorkshopTests
    {
        [Fact]
        public void WorkshopSlotsFollowLevelAndPremiumAndAnUnconfirmedOrderKeepsTheQueue()
        {
            TestWorld.Reset();
            // The settings give two base slots, one premium slot, and two levels that each unlock
            // slots and set an experience value.
            PlayFabStandIn.TitleData["workshopSettings"] =
                "{\"Enabled\":1,\"BaseSlots\":2,\"PremiumSlots\":1,\"Levels\":[{\"Level\":1,\"SlotsUnlocked\":1,\"Experience\":100},{\"Level\":3,\"SlotsUnlocked\":2,\"Experience\":300}]}";
            var playFabId = TestWorld.SignIn();
            var anHourAgo = PlayFabUtilities.ToJavaScriptMilliseconds(PlayFabCtrl.ServerTime.AddHours(-1));
            // Both items became ready an hour ago, so they fill two slots and both count as ready.
            PlayFabStandIn.SetReadOnlyData(playFabId, "workshopInfo",
                "{\"Level\":1,\"Experience\":40,\"Progress\":[{\"ItemId\":\"Part-1\",\"CatalogName\":\"5\",\"Amount\":1,\"ReadyTime\":" + anHourAgo + "}," +
                "{\"ItemId\":\"Part-2\",\"CatalogName\":\"5\",\"Amount\":1,\"ReadyTime\":" + anHourAgo + "}]}");
            // Title data and user info are refreshed before the workshop is initialized, so it
            // starts from these settings and this progress.
            PlayFabTitleDataCtrl.UpdateTitleData(null);
            PlayFabUserInfoCtrl.UpdateUserInfo();
            PlayFabWorkshopCtrl.Initialize();
            FrameLoop.Run(10);

            Assert.Equal(2, PlayFabWorkshopCtrl.UsedSlots);
            // At level 1 without premium, the test expects three slots, so two used leave a free
            // one.
            Assert.Equal(3, PlayFabWorkshopCtrl.AllAvailableByLevelSlots);
            Assert.True(PlayFabWorkshopCtrl.HasFreeSlots());
            Assert.Equal(2, PlayFabWorkshopCtrl.ReadyItemsCount());
            // Level 7 is past every listed level. The expected 300 is the experience of the last
            // listed level, level 3.
            Assert.Equal(300, PlayFabWorkshopCtrl.GetExperienceForLevel(7));

            var inADay = PlayFabUtilities.ToJavaScriptMilliseconds(PlayFabCtrl.ServerTime.AddDays(1));
            // Premium time set a day ahead in server time must raise the slot count from 3 to 4.
            PlayFabStandIn.SetReadOnlyData(playFabId, PlayFabPremiumCtrl.CODE_PREMIUM_TIME, inADay.ToString());
            PlayFabUserInfoCtrl.UpdateUserInfo();
            FrameLoop.Run(10);
            Assert.Equal(4, PlayFabWorkshopCtrl.AllAvailableByLevelSlots);

            var finished = 0;
            var errors = 0;
            System.Action onError = () => errors++;
            // The error handler is removed in finally, so the counter does not outlive this test
            // even if the order throws.
            PlayFabWorkshopCtrl.OnWorkshopError += onError;
            try
            {
                PlayFabWorkshopCtrl.AddItemToWorkShop("Part-3", "5", 2, "resource", "MO", 100, () => finished++);
                FrameLoop.Run(10);
            }
            finally
            {
                PlayFabWorkshopCtrl.OnWorkshopError -= onError;
            }
            // The order's completion callback and the error event each fire once. The used slots
            // stay at 2, so the unconfirmed order adds nothing to the queue.
            Assert.Equal(1, finished);
            Assert.Equal(1, errors);
            Assert.Equal(2, PlayFabWorkshopCtrl.UsedSlots);

            // An item still in production whose catalog entry is missing is not ready.
            var inAnHour = PlayFabUtilities.ToJavaScriptMilliseconds(PlayFabCtrl.ServerTime.AddHours(1));
            PlayFabStandIn.SetReadOnlyData(playFabId, "workshopInfo",
                "{\"Level\":1,\"Experience\":40,\"Progress\":[{\"ItemId\":\"Part-1\",\"CatalogName\":\"5\",\"Amount\":1,\"ReadyTime\":" + inAnHour + "}]}");
            // Starting at -1 means a throw before the assignment cannot pass the check for 0.
            var readyItems = -1;
            Assert.Equal(0, TestWorld.Exceptions(() =>
            {
                PlayFabUserInfoCtrl.UpdateUserInfo();
                FrameLoop.Run(10);
                readyItems = PlayFabWorkshopCtrl.ReadyItemsCount();
            }));
            Assert.Equal(0, readyItems);
            Assert.False(PlayFabWorkshopCtrl.HasReadyItems());
        }

        /// <summary>
        /// A player with two chips in production opens the workshop from the lobby: the queued
        /// second one's instant production, pressed without the money, asks for money; the first
        /// one's opens the speed-up window with its price; when the first ends, the second starts
        /// and follows it by its production time, and then ends too.
        /// </summary>
        [Fact]
        public void TheQueuedWorkshopItemIsPricedAndStartsWhenTheOneBeforeItEnds()
        {
            var playFabId = SignInWithAChip("\"InstantCurrency\": \"MO\", \"InstantPrice\": 50, \"TimeSeconds\": 3");
            // The second item's ReadyTime, 6000 ms after the first, is stored as given, but the
            // check after the first one ends expects it to be replaced.
            var firstReadyTime = PlayFabUtilities.ToJavaScriptMilliseconds(PlayFabCtrl.ServerTime.AddSeconds(2.5));
            PlayFabStandIn.SetReadOnlyData(playFabId, "workshopInfo",
                "{\"Level\":1,\"Experience\":0,\"Progress\":[" +
                "{\"ItemId\":\"Chip-Character-Armorer\",\"CatalogName\":\"chests\",\"Amount\":1,\"ReadyTime\":" + firstReadyTime + "}," +
                "{\"ItemId\":\"Chip-Character-Armorer\",\"CatalogName\":\"chests\",\"Amount\":1,\"ReadyTime\":" + (firstReadyTime + 6000) + "}]}");
            PlayFabUserInfoCtrl.UpdateUserInfo();
            FrameLoop.Run(3);
            WindowManager.GetWindow<MatchGamePanel>().GetComponentInChildren<WorkshopLobbyButton>().GetComponentInChildren<Button>().onClick.Invoke();
            FrameLoop.Run(2);
            var slots = ((GameObject)TestWorld.Get(WindowManager.GetWindow<WorkshopPanel>(), "workShopQueue")).GetComponentsInChildren<WorkshopItemUIHandler>();
            Assert.Equal(WorkshopHandlerState.InProduction, slots[0].State);
            Assert.Equal(WorkshopHandlerState.InProductionReady, slots[1].State);

            // The second slot's instant production, pressed with no MO held, must open exactly one
            // insufficient-funds window.
            slots[1].OnInstantProdecuButtonClick();
            FrameLoop.Run(2);
            Assert.Single(Object.FindObjectsOfType<InsufficientFundsWindow>());
            slots[0].OnInstantProdecuButtonClick();
            FrameLoop.Run(2);
            var speedUp = Object.FindObjectOfType<WorkshopSpeedUpProductionWindow>();
            Assert.True(((GameObject)TestWorld.Get(speedUp, "panel")).activeSelf);
            Assert.NotEqual("", TestWorld.Widget<Text>(speedUp, "instantProductionPriceText").text);

            // The server's time is the clock's: the first chip ends two and a half seconds after it was set.
            System.Threading.Thread.Sleep(2600);
            FrameLoop.Run(2);
            Assert.Equal(WorkshopHandlerState.Produced, slots[0].State);
            Assert.Equal(WorkshopHandlerState.InProduction, slots[1].State);
            // Once the first chip is produced, the second restarts from the first's ready time
            // plus its 3-second TimeSeconds, which is firstReadyTime + 3000, not the stored +6000.
            Assert.Equal(firstReadyTime + 3000, WorkshopPanel.GetInProductionItemInfoFromSlot(1).InProductionItemInfo.ReadyTime);

            // After 2600 ms plus 3100 ms, more than the 5500 ms to the second's new ready time
            // have passed, so it must be produced.
            System.Threading.Thread.Sleep(3100);
            Assert.Equal(0, TestWorld.Exceptions(() => FrameLoop.Run(2)));
            Assert.Equal(WorkshopHandlerState.Produced, slots[1].State);
        }

        /// <summary>
        /// The lobby's workshop button opens the workshop on its chips, with a place for each slot
        /// and the chip it makes; the miner button opens the offer of the title's miner, which the
        /// list of miners on sale shows as well.
        /// </summary>
        [Fact]
        public void TheWorkshopAndTheMinerOfferOpenFromTheLobby()
        {
            var playFabId = SignInWithAChip("\"TimeSeconds\": 60");
            var lobby = WindowManager.GetWindow<MatchGamePanel>();
            var workshop = WindowManager.GetWindow<WorkshopPanel>();

            Assert.Equal(0, TestWorld.Exceptions(() =>
            {
                lobby.GetComponentInChildren<WorkshopLobbyButton>().GetComponentInChildren<Button>().onClick.Invoke();
                FrameLoop.Run(2);
            }));
            Assert.True(((GameObject)TestWorld.Get(workshop, "workshopContent")).activeInHierarchy);
            Assert.False(MatchGamePanel.NotWorkshopObjectsEnabled);
            Assert.Equal(3, ((GameObject)TestWorld.Get(workshop, "workShopQueue")).GetComponentsInChildren<WorkshopItemUIHandler>().Length);
            // Inactive children are included, so the single producible chip is counted even if its
            // entry is hidden.
            Assert.Single(((GameObject)TestWorld.Get(workshop, "chipsPanel")).GetComponentsInChildren<WorkshopItemUIHandler>(true));
            workshop.CloseMainPanel();

            var minerWindow = WindowManager.GetWindow<MinerInfoPanel>();
            Assert.Equal(0, TestWorld.Exceptions(() =>
            {
                lobby.GetComponentInChildren<MinerLobbyButton>().GetComponentInChildren<Button>().onClick.Invoke();
                FrameLoop.Run(2);
            }));
            Assert.True(((GameObject)TestWorld.Get(minerWindow, "content")).activeInHierarchy);
            var offer = Assert.Single(minerWindow.GetComponentsInChildren<MinerUIHandler>());
            Assert.Equal("Miner11", TestWorld.Widget<Text>(offer, "titleText").text);
            minerWindow.ClosePanel();

            var onSale = lobby.GetComponentInChildren<MinersPanel>();
            // Show is called directly on the lobby's miners list, which must build one offer
            // without throwing.
            Assert.Equal(0, TestWorld.Exceptions(() => onSale.Show()));
            Assert.Single(onSale.GetComponentsInChildren<MinerUIHandler>());

            // The workshop's button counts the chips made: one, and then two.
            var button = lobby.GetComponentInChildren<WorkshopLobbyButton>();
            var anHourAgo = PlayFabUtilities.ToJavaScriptMilliseconds(PlayFabCtrl.ServerTime.AddHours(-1));
            var made = "{\"ItemId\":\"Chip-Character-Armorer\",\"CatalogName\":\"chests\",\"Amount\":1,\"ReadyTime\":" + anHourAgo + "}";
            // Progress is written first with one made chip and then with two, refreshing each
            // time, so the button's count must follow the change to "2".
            foreach (var progress in new[] { made, made + "," + made })
            {
                PlayFabStandIn.SetReadOnlyData(playFabId, "workshopInfo", "{\"Level\":1,\"Experience\":0,\"Progress\":[" + progress + "]}");
                PlayFabUserInfoCtrl.UpdateUserInfo();
                FrameLoop.Run(10);
            }
            Assert.True(((GameObject)TestWorld.Get(button, "readyIndicator")).activeSelf);
            Assert.Equal("2", ((Text)TestWorld.Get(button, "readyItemsCount")).text);
        }

        /// <summary>
        /// A new player, whose workshop has two slots and one for premium, signs in and enters the
        /// lobby; the catalog's chests hold a producible chip whose workshop info adds the given
        /// fields to its price of 10 MO. Returns the player's id.
        /// </summary>
        private static string SignInWithAChip(string workshopInfo)
        {
            TestWorld.Reset();
            // Levels is empty and Enabled is 0. Slot counts come only from BaseSlots and
            // PremiumSlots.
            PlayFabStandIn.TitleData["workshopSettings"] = "{\"Enabled\": 0, \"BaseSlots\": 2, \"PremiumSlots\": 1, \"Levels\": []}";
            // The given fields are appended inside workshopInfo. For example, "\"TimeSeconds\":
            // 60" yields {"Currency": "MO", "Price": 10, "Amount": 1, "Experience": 5,
            // "TimeSeconds": 60}.
            PlayFabStandIn.Catalog.Add(new CatalogItem
            {
                ItemId = "Chip-Character-Armorer", ItemClass = "PersonalChip", CatalogVersion = PlayFabCatalogsCtrl.CATALOG_CHESTS,
                Tags = new List<string> { "producible" },
                CustomData = "{\"workshopInfo\": {\"Currency\": \"MO\", \"Price\": 10, \"Amount\": 1, \"Experience\": 5, " + workshopInfo + "}}"
            });
            var playFabId = TestWorld.SignIn();
            TestWorld.Lobby();
            return playFabId;
        }
    }
}
