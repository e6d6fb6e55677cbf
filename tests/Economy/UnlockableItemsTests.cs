/*
 * Checks how unlockable towers seeded in title data map to front-end states and prices, and that
 * an unlock the server does not confirm leaves the tower locked with no request pending.
 */
using Network.Purchases.PurchaseManagers;
using PlayFab.Internal;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using Xunit;

namespace Game.Tests.Economy
{
    public class UnlockableItemsTests
    {
        [Fact]
        public void ItemsAreFreeLockedOrLockedByLevelAndAnUnconfirmedUnlockLeavesThemLockedButRetryable()
        {
            TestWorld.Reset();
            // Tower-Rocket differs from Tower-Tesla only in its second field, 99, which makes it
            // locked by level; Tesla's third field, 50, is the price asserted below, and
            // Tower-Free, all zeros, reads as unlocked.
            PlayFabStandIn.TitleData["unlockableItemsInfo"] =
                "{\"towers\":[[\"Tower-Free\",\"0\",\"0\",\"0\",\"info\",\"0\"],[\"Tower-Tesla\",\"0\",\"50\",\"3600\",\"info\",\"0\"],[\"Tower-Rocket\",\"99\",\"50\",\"3600\",\"info\",\"0\"]]}";
            TestWorld.SignIn();
            // The manager is reset before the title data is fetched and the items are loaded, and
            // ten frames let these requests finish.
            UnlockableItemsManager.OnLogout();
            PlayFabTitleDataCtrl.UpdateTitleData(null);
            UnlockableItemsManager.LoadGameplayItemsData();
            FrameLoop.Run(10);

            Assert.Equal(UnlockableItemFrontendState.ItemUnlocked, UnlockableItemsManager.FrontendStateForUnlockableItemWithId("Tower-Free"));
            Assert.Equal(UnlockableItemFrontendState.ItemLocked, UnlockableItemsManager.FrontendStateForUnlockableItemWithId("Tower-Tesla"));
            Assert.Equal(UnlockableItemFrontendState.ItemLockedByLevel, UnlockableItemsManager.FrontendStateForUnlockableItemWithId("Tower-Rocket"));
            Assert.Equal(50, UnlockableItemsManager.UnlockPriceForUnlockableItemWithId("Tower-Tesla"));

            bool? started = null;
            UnlockableItemsManager.StartUnlockItemWithId("Tower-Tesla", (ok, id) => started = ok);
            FrameLoop.Run(2);

            // The callback reports false and no request stays in progress, so the unlock can be
            // started again.
            Assert.False(started);
            Assert.False(UnlockableItemsManager.UnlockRequestInProgress());
            Assert.Equal(UnlockableItemFrontendState.ItemLocked, UnlockableItemsManager.FrontendStateForUnlockableItemWithId("Tower-Tesla"));
        }
    }
}
