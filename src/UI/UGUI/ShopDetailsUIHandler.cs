/*
 * Shows how much of the rewardCurrencyName currency, "GD" by default, a product bundles. The
 * bundle must contain that key, or the dictionary indexer throws.
 */
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class ShopDetailsUIHandler : ShopProductUIHandler
    {
        public Text rewardLabel;
        public string rewardCurrencyName = "GD";

        protected override void InitItem(CatalogItem catalogItem)
        {
            base.InitItem(catalogItem);
            rewardLabel.text = ((int)catalogItem.Bundle.BundledVirtualCurrencies[rewardCurrencyName]).ToString();
        }
    }
}
