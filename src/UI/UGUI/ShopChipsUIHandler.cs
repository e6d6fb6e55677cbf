/*
 * Sets up a chip product entry from a catalog item. Exclusive and premium flags come from its
 * tags, and the game object is named for sorting. Exclusive items, default items and items without
 * any price get their price hidden. For all others, the first currency of the real-currency prices
 * becomes the product price, or of the virtual ones when no real price exists.
 */
using SolleTia.BackEnd;
using PlayFab.ClientModels;
using PlayFab.Json;
using System.Collections.Generic;
using UnityEngine;

namespace UI.UGUI
{
    public class ShopChipsUIHandler : ShopProductUIHandler
    {
        protected override void InitItem(CatalogItem catalogItem)
        {
            if (catalogItem.Tags != null && catalogItem.Tags.Contains(TAG_CODE_EXCLUSIVE))
            {
                exclusiveItem = true;
                if (catalogItem.Tags.Contains(TAG_PROVIDER_PREMIUM_HAT))
                {
                    isPremiumItem = true;
                }
            }
            // The object name defaults to the product id. A sorting name in the custom data
            // replaces it when that key is present.
            gameObject.name = productId;
            if (!string.IsNullOrEmpty(catalogItem.CustomData))
            {
                if (PlayFab.Json.JsonWrapper.DeserializeObject<PlayFab.Json.JsonObject>(catalogItem.CustomData) is PlayFab.Json.JsonObject jsonObject && jsonObject.ContainsKey(CUSTOM_DATA_CODE_SORTING_NAME))
                {

                    gameObject.name = jsonObject[CUSTOM_DATA_CODE_SORTING_NAME] as string;
                }
            }
            bool hasRealCurrencyPrices = catalogItem.RealCurrencyPrices != null && catalogItem.RealCurrencyPrices.Count > 0;
            bool hasVirtualCurrencyPrices = catalogItem.VirtualCurrencyPrices != null && catalogItem.VirtualCurrencyPrices.Count > 0;
           
            if (exclusiveObj)
            {
                exclusiveObj.SetActive(exclusiveItem);
            }
          
            if (exclusiveItem || defaultItem || (!hasRealCurrencyPrices && !hasVirtualCurrencyPrices))
            {
                HidePrice();
                return;
            }
            // Real-currency prices take precedence over virtual ones.
            Dictionary<string, uint> prices = (hasRealCurrencyPrices ? catalogItem.RealCurrencyPrices : catalogItem.VirtualCurrencyPrices);
            List<string> currencyNames = new List<string>(prices.Keys);
            if (currencyNames.Count > 0)
            {
                // Only the first key is used. Dictionary key order is not guaranteed, so an item
                // priced in several currencies shows just one of them.
                ProductCurrencyName = currencyNames[0];
                ProductPrice = prices[ProductCurrencyName];
            }
            // The "RM" currency gets a divisor of 100, so a stored 199 divides to 1.99. Every
            // other currency keeps a divisor of 1.
            DividePriceTo = ((ProductCurrencyName == "RM") ? 100 : 1);
        }
    }
}
