/*
 * Shows a premium product's length in whole days. A premiumTime value in the custom data takes
 * priority; otherwise the consumable usage period is used. Both are read as seconds.
 */
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class ShopPremiumUIHandler : ShopProductUIHandler
    {
        public Text rewardLabel;

        protected override void InitItem(CatalogItem catalogItem)
        {
            base.InitItem(catalogItem);
            uint period = 0;
            var jData = PlayFab.Json.JsonWrapper.DeserializeObject<JsonObject>(catalogItem.CustomData);
            if(jData != null && jData.ContainsKey("premiumTime"))
                period = System.Convert.ToUInt32(jData["premiumTime"]);
            else
            {
                if (catalogItem.Consumable != null && catalogItem.Consumable.UsagePeriod != null)
                    period = (uint)catalogItem.Consumable.UsagePeriod;
            }
            // Integer division by 86400 seconds per day truncates, so 200000 seconds shows "2
            // DAYS".
            rewardLabel.text = period / 86400 + " DAYS";
        }
    }
}
