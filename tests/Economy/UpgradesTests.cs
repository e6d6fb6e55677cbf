using System;
using System.Linq;
using Core.Upgrades;
using PlayFab.ClientModels;
using PlayFab.Internal;
using SolleTia.CharacterUpgrades;
using SolleTia.CharacterUpgrades.UI;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Economy
{
    public class UpgradesTests
    {
        /// <summary>
        /// A player in the lobby whose title allows five chips a hero, holding the given chips of the
        /// hero; the lobby's upgrade window opens on the hero.
        /// </summary>
        private static CharacterUpgradeBlock UpgradeWindow(int chips)
        {
            TestWorld.Reset();
            PlayFabStandIn.TitleData["chipsInfo"] = "{\"chipsCharacterMaxCount\": 5, \"chipCost\": 0, \"chipsDiscounts\": [], \"premiumCharacterAdditionalChips\": 0}";
            PlayFabStandIn.Catalog.Add(new CatalogItem
            {
                ItemId = "Chip-Character-Armorer", ItemClass = "PersonalChip", CatalogVersion = "5",
                Consumable = new CatalogItemConsumableInfo { UsageCount = (uint)chips }
            });
            var me = TestWorld.SignIn();
            if (chips > 0)
            {
                PlayFabStandIn.GrantItem(me, "Chip-Character-Armorer");
            }
            TestWorld.Lobby();
            WindowManager.GetWindow<MatchGamePanel>().ShowUpgradesPanel(true);
            FrameLoop.Run(2);
            return WindowManager.GetWindow<CharacterUpgradeBlock>();
        }

        private static Button Plus(CharacterUpgradeBlock window, string characteristic)
        {
            return window.transform.Find(characteristic).GetComponentInChildren<IncreaseCharacteristicsButton>().GetComponent<Button>();
        }

        /// <summary>
        /// The "+" of the hero's life row, with a chip to pay, asks the server to start the upgrade; not
        /// confirmed, the window shows the error and takes away its loading overlay.
        /// </summary>
        [Fact]
        public void AnUpgradeRowsPlusStartsTheUpgradeAndAnUnconfirmedOneShowsTheError()
        {
            var window = UpgradeWindow(1);
            Assert.Equal(new[] { "Damage", "Life", "Rage", "Speed", "Ultimate" },
                window.GetComponentsInChildren<UpgradeCharacteristicsElement>().Select(row => row.CharacteristicName).OrderBy(name => name));

            Assert.Equal(0, TestWorld.Exceptions(() =>
            {
                Plus(window, "Life").onClick.Invoke();
                FrameLoop.Run(3);
            }));

            Assert.False(TestWorld.Widget<Transform>(window, "buyChipsWindow").gameObject.activeSelf);
            Assert.False(TestWorld.Widget<Transform>(window, "loadingObject").gameObject.activeSelf);
            Assert.True(TestWorld.Widget<Transform>(window, "playFabErrorBlock").gameObject.activeSelf);
            Assert.Equal("ErrorOnUpgrade", TestWorld.Widget<Text>(window, "playFabErrorText").text);
        }

        /// <summary>
        /// Without a chip, the "+" offers the chip packs; buying the missing chips asks the server
        /// (buyChips), and its unconfirmed answer shows the error and takes away the loading overlay.
        /// </summary>
        [Fact]
        public void WithoutChipsThePlusOffersChipsWhoseBuyReachesTheServer()
        {
            var window = UpgradeWindow(0);
            Plus(window, "Life").onClick.Invoke();
            FrameLoop.Run(2);
            var chipsWindow = TestWorld.Widget<Transform>(window, "buyChipsWindow");
            Assert.True(chipsWindow.gameObject.activeSelf);
            Assert.Equal(3, chipsWindow.GetComponentsInChildren<BuyChipPackButton>().Length);

            Assert.Equal(0, TestWorld.Exceptions(() =>
            {
                window.BuyAdditionalChips(true);
                FrameLoop.Run(3);
            }));

            Assert.False(TestWorld.Widget<Transform>(window, "loadingObject").gameObject.activeSelf);
            Assert.True(TestWorld.Widget<Transform>(window, "playFabErrorBlock").gameObject.activeSelf);
            Assert.Equal("ErrorOnUpgrade", TestWorld.Widget<Text>(window, "playFabErrorText").text);
        }

        [Fact]
        public void EveryCharacteristicIdMapsBackToItsType()
        {
            var types = Enum.GetValues(typeof(CharacteristicType)).Cast<CharacteristicType>()
                .Where(t => t != CharacteristicType.NotSetted);
            foreach (var type in types)
            {
                var id = UpgradesHandler.GetCharacteristicId(type);
                Assert.False(string.IsNullOrEmpty(id), type.ToString());
                Assert.Equal(type, UpgradesHandler.GetCharacteristicType(id));
            }
        }
    }
}
