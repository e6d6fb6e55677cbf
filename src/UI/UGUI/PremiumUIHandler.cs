/*
 * Represents one premium offer row. It stores the catalog item id, shows the duration in days and
 * the localized price, and passes its id to the buy callback given by the owning panel.
 */
namespace UI.UGUI
{
    using System;
    using Network.Purchases;
    using PlayFab.ClientModels;
    using PlayFab.Json;
    using UnityEngine;
    using UnityEngine.UI;

    public class PremiumUIHandler : MonoBehaviour
    {
        [SerializeField] private Text daysText;
        [SerializeField] private Text priceText;

        private Action<string> onClickBuyPremium;

        public string Id { get; private set; }

        public void Initialize(CatalogItem catalogItem, Action<string> clickBuyPremiumHandler)
        {
            Id = catalogItem.ItemId;
            onClickBuyPremium = clickBuyPremiumHandler;

            // Duration comes from "premiumTime" in CustomData when present, otherwise from
            // Consumable.UsagePeriod. Either value is treated as seconds and divided by 86400
            // using integer division, so 2592000 shows 30 days and 100000 shows 1.
            uint premiumDays = 0;
            JsonObject jsonObject = JsonWrapper.DeserializeObject<JsonObject>(catalogItem.CustomData);
            if (jsonObject != null && jsonObject.ContainsKey("premiumTime"))
            {
                premiumDays = Convert.ToUInt32(jsonObject["premiumTime"]);
            }
            else if (catalogItem.Consumable.UsagePeriod.HasValue)
            {
                premiumDays = catalogItem.Consumable.UsagePeriod.Value;
            }
            daysText.text = premiumDays/(60 * 60 * 24) + " " + Localization.Get("common_days");
            // The row's GameObject is renamed to SortName. If that value is not a string, the `as`
            // cast gives null.
            if (jsonObject != null && jsonObject.ContainsKey("SortName"))
            {
                name = jsonObject["SortName"] as string;
            }
            RefreshPrice();
        }

        /// <summary>
        /// The price stays blank until the purchaser is ready. PremiumInfoPanel calls this again on
        /// purchaser initialization.
        /// </summary>
        public void RefreshPrice()
        {
            if (string.IsNullOrEmpty(Id))
            {
                return;
            }
            priceText.text = PurchaseModule.IsPurchaserReady ? PurchaseModule.GetProductLocalizedInfo(Id) : string.Empty;
        }

        /// <summary>
        /// Does nothing until Initialize has supplied a callback.
        /// </summary>
        public void OnClickBuyPremium()
        {
            if (onClickBuyPremium == null)
            {
                return;
            }
            onClickBuyPremium(Id);
        }
    }
}
