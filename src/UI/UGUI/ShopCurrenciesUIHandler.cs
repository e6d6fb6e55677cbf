/*
 * Shows the amount a bundle product grants in its first bundled virtual currency, after the base
 * setup. Nothing is written when the label, the item or the bundled currencies are missing.
 */
using PlayFab.ClientModels;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class ShopCurrenciesUIHandler : ShopProductUIHandler
    {
        public Text rewardLabel;

        protected override void InitItem(CatalogItem catalogItem)
        {
            base.InitItem(catalogItem);
            if(rewardLabel == null || catalogItem == null || catalogItem.Bundle == null || catalogItem.Bundle.BundledVirtualCurrencies == null || catalogItem.Bundle.BundledVirtualCurrencies.Count <= 0)
                return;
            // With several bundled currencies, only the first key in dictionary order is shown.
            var keys = new List<string>(catalogItem.Bundle.BundledVirtualCurrencies.Keys);
            rewardLabel.text = ((int)catalogItem.Bundle.BundledVirtualCurrencies[keys[0]]).ToString();
        }
    }
}
