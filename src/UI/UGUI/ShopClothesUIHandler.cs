/*
 * Works out a clothing entry's shop state after the collected-product setup has run, and shows a
 * new-item marker. Owned items, default items, and premium exclusive items held by premium users
 * become ReadyForTakeOff or ReadyForTakeOn, depending on PlayFabClothesCtrl.IsTaked. Other
 * exclusive items become Exclusive, and everything else becomes ReadyForBye. Availability
 * additionally limits vkExclusive items to the Russian build configuration.
 */
using UI.UGUI;
using PlayFab;
using PlayFab.ClientModels;
using SolleTia.BackEnd;
using PlayFab.Json;
using UnityEngine;
using UnityHashTable = ExitGames.Client.Photon.Hashtable;

namespace UI.UGUI
{
    public class ShopClothesUIHandler : ShopCollectedProductUIHandler
    {
        public enum ClothesState
        {
            NotReady = 0,
            /// <summary>
            /// This shares its value with ShopState.ReadyForBye, so the two enums match as integers
            /// in this one case.
            /// </summary>
            ReadyForBye = (int)ShopState.ReadyForBye, // 100
            Exclusive = 100 * 2, // 200
            ReadyForTakeOn = 100 * 3, // 300
            ReadyForTakeOff = 100 * 4  // 400
        }

        [SerializeField]
        GameObject newItemWarning;

        ClothesState _state;
        /// <summary>
        /// This hides the base State property. Code holding a base-typed reference reads the base
        /// ShopState field instead of _state.
        /// </summary>
        public ClothesState State { get { return _state; } }

        protected override void InitItem(CatalogItem catalogItem)
        {
            // The collected-product setup runs first. _state is then recomputed from scratch and
            // never copies the base state.
            base.InitItem(catalogItem);
            _state = ClothesState.NotReady;
            var newItem = PanelsNotificationsHandler.HasNewItem(catalogItem.ItemId);
            if (newItemWarning != null)
                newItemWarning.SetActive(newItem);
            var playerHasItem = PlayerHasItem(catalogItem);
            if (playerHasItem)
            {
                _state = PlayFabClothesCtrl.IsTaked(catalogItem.ItemId) ? ClothesState.ReadyForTakeOff : ClothesState.ReadyForTakeOn;
            }
            else
            {
                if (exclusiveItem)
                {
                    // A premium exclusive item is treated as owned while the user has premium,
                    // even with no inventory entry.
                    if (isPremiumItem && PlayFabPremiumCtrl.UserHasPremium())
                        _state = PlayFabClothesCtrl.IsTaked(catalogItem.ItemId) ? ClothesState.ReadyForTakeOff : ClothesState.ReadyForTakeOn;
                    else
                        _state = ClothesState.Exclusive;
                }
                else if (defaultItem)
                {
                    _state = PlayFabClothesCtrl.IsTaked(catalogItem.ItemId) ? ClothesState.ReadyForTakeOff : ClothesState.ReadyForTakeOn;
                }
                else
                {
                    _state = ClothesState.ReadyForBye;
                }
            }
        }

        public override bool IsAvailable(CatalogItem catalogItem)
        {
            if (!base.IsAvailable(catalogItem))
                return false;

            // Items flagged vkExclusive are available only in the Russian build. All other items
            // pass once the base check succeeds.
            if (vkExclusive)
                return SettingsCtrl.CurrentBuildConfiguration() == SettingsCtrl.BuildConfiguration.RussianBuild;

            return true;
        }

    }
}
