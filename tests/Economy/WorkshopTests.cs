using PlayFab.Internal;
using SolleTia.BackEnd;
using UnityEngine;
using Xunit;

namespace Game.Tests.Economy
{
    public class WorkshopTests
    {
        [Fact]
        public void WorkshopSlotsFollowLevelAndPremiumAndAnUnconfirmedOrderKeepsTheQueue()
        {
            TestWorld.Reset();
            PlayFabStandIn.TitleData["workshopSettings"] =
                "{\"Enabled\":1,\"BaseSlots\":2,\"PremiumSlots\":1,\"Levels\":[{\"Level\":1,\"SlotsUnlocked\":1,\"Experience\":100},{\"Level\":3,\"SlotsUnlocked\":2,\"Experience\":300}]}";
            var playFabId = TestWorld.SignIn();
            var anHourAgo = PlayFabUtilities.ToJavaScriptMilliseconds(PlayFabCtrl.ServerTime.AddHours(-1));
            PlayFabStandIn.SetReadOnlyData(playFabId, "workshopInfo",
                "{\"Level\":1,\"Experience\":40,\"Progress\":[{\"ItemId\":\"Part-1\",\"CatalogName\":\"5\",\"Amount\":1,\"ReadyTime\":" + anHourAgo + "}," +
                "{\"ItemId\":\"Part-2\",\"CatalogName\":\"5\",\"Amount\":1,\"ReadyTime\":" + anHourAgo + "}]}");
            PlayFabTitleDataCtrl.UpdateTitleData(null);
            PlayFabUserInfoCtrl.UpdateUserInfo();
            PlayFabWorkshopCtrl.Initialize();
            FrameLoop.Run(10);

            Assert.Equal(2, PlayFabWorkshopCtrl.UsedSlots);
            Assert.Equal(3, PlayFabWorkshopCtrl.AllAvailableByLevelSlots);
            Assert.True(PlayFabWorkshopCtrl.HasFreeSlots());
            Assert.Equal(2, PlayFabWorkshopCtrl.ReadyItemsCount());
            Assert.Equal(300, PlayFabWorkshopCtrl.GetExperienceForLevel(7));

            var inADay = PlayFabUtilities.ToJavaScriptMilliseconds(PlayFabCtrl.ServerTime.AddDays(1));
            PlayFabStandIn.SetReadOnlyData(playFabId, PlayFabPremiumCtrl.CODE_PREMIUM_TIME, inADay.ToString());
            PlayFabUserInfoCtrl.UpdateUserInfo();
            FrameLoop.Run(10);
            Assert.Equal(4, PlayFabWorkshopCtrl.AllAvailableByLevelSlots);

            var finished = 0;
            var errors = 0;
            System.Action onError = () => errors++;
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
            Assert.Equal(1, finished);
            Assert.Equal(1, errors);
            Assert.Equal(2, PlayFabWorkshopCtrl.UsedSlots);
        }
    }
}
