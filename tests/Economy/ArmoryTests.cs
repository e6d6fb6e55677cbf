/*
 * Opens the armory from the lobby and checks it against a catalog with two extra items. One is a
 * perk bound to Gun-Sword through its WeaponId. The other is a gun, Gun-Bow, whose custom data
 * holds only MinVersion. The test expects no exceptions, a weapon button for each held gun and a
 * single upgrade card for the granted perk.
 */
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using PlayFab.Internal;
using SolleTia.BackEnd;
using UI.UGUI;
using UnityEngine;
using Xunit;

namespace Game.Tests.Economy
{
    public class ArmoryTests
    {
        /// <summary>
        /// The armory, opened with the lobby's button, shows a button for each gun the player holds, and a
        /// card for the perk the player holds for them.
        /// </summary>
        [Fact]
        public void TheArmoryOpenedFromTheLobbyShowsTheGunsAndThePerkThePlayerHolds()
        {
            TestWorld.Reset();
            // The perk sits in the chests catalog and names the gun it upgrades in its custom
            // data.
            PlayFabStandIn.Catalog.Add(new CatalogItem
            {
                ItemId = "Perk-Damage", ItemClass = "GunPerk", CatalogVersion = PlayFabCatalogsCtrl.CATALOG_CHESTS, Tags = new List<string>(),
                CustomData = "{\"WeaponId\": \"Gun-Sword\", \"UpgradeType\": \"Damage\", \"Duration\": 3600, \"PerkValue\": 10, \"Price\": 50}"
            });
            // A gun whose custom data holds no gun info.
            PlayFabStandIn.Catalog.Add(new CatalogItem
            {
                ItemId = "Gun-Bow", ItemClass = "Gun", CatalogVersion = "5", DisplayName = "Bow", Tags = new List<string>(),
                CustomData = "{\"MinVersion\": \"1.0\"}"
            });
            var me = TestWorld.SignIn();
            PlayFabStandIn.GrantItem(me, "Perk-Damage");
            TestWorld.Lobby();
            ArmoryPanel armory = null;

            // Any exception raised while opening the armory fails the test through the count, not
            // by aborting it.
            Assert.Equal(0, TestWorld.Exceptions(() =>
            {
                WindowManager.GetWindow<MatchGamePanel>().OnArmory();
                FrameLoop.Run(2);
                armory = WindowManager.GetWindow<ArmoryPanel>();
            }));
            Assert.True(armory.gameObject.activeInHierarchy);
            // Ids are sorted because the order of the buttons is not asserted; Gun-Hammer and
            // Gun-Sword are not added by this test.
            Assert.Equal(new[] { "Gun-Bow", "Gun-Hammer", "Gun-Sword" },
                armory.yourGuns.GetComponentsInChildren<WeaponUIHandler>(true).Select(button => button.GunId).OrderBy(id => id));
            // Exactly one upgrade card is expected, for the single perk granted above, including
            // inactive children.
            var perk = Assert.Single(armory.upgradesGrid.GetComponentsInChildren<GunUpgradeUIHandler>(true));
            Assert.Equal("Perk-Damage", perk.ItemId);
            Assert.NotNull(perk.GetComponentInChildren<PerkUIHandler>(true));
        }
    }
}
