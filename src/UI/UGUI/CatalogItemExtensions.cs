/*
 * Extension helpers on PlayFab CatalogItem. They classify an item by its exact ItemClass string,
 * read a real-money price stored as the "RM" virtual currency, and resolve the first item of a
 * bundle through PlayFabCatalogsCtrl.
 */
using SolleTia.BackEnd;
using PlayFab.ClientModels;

namespace UI.UGUI
{
    public static class CatalogItemExtensions
    {
        public static bool IsGun(this CatalogItem catalogItem)
        {
            // The null-conditional makes a null item compare unequal and return false instead of
            // throwing. The comparison is case-sensitive.
            return catalogItem?.ItemClass == "Gun";
        }

        public static bool IsCharacter(this CatalogItem catalogItem)
        {
            return catalogItem?.ItemClass == "character";
        }

        public static bool IsChip(this CatalogItem catalogItem)
        {
            return catalogItem?.ItemClass == "PersonalChip";
        }

        public static bool IsConsumableItem(this CatalogItem catalogItem)
        {
            return catalogItem?.ItemClass == "ConsumItem";
        }

        public static bool IsPerk(this CatalogItem catalogItem)
        {
            return catalogItem?.ItemClass == "GunPerk";
        }

        public static string GetCharacterId(this CatalogItem catalogItem)
        {
            // Removes every "Chip-" occurrence, so "Chip-Scout" gives "Scout". Unlike the class
            // checks, this needs a non-null item.
            return catalogItem.ItemId.Replace("Chip-", string.Empty);
        }

        public static bool HasRealMoneyPrice(this CatalogItem catalogItem)
        {
            return catalogItem.VirtualCurrencyPrices.ContainsKey("RM");
        }

        public static float GetRealMoneyPrice(this CatalogItem catalogItem)
        {
            if (HasRealMoneyPrice(catalogItem))
                return (float)catalogItem.VirtualCurrencyPrices["RM"] / 100f;
            return 0f;
        }

        public static bool IsBundle(this CatalogItem catalogItem)
        {
            return catalogItem?.Bundle?.BundledItems != null && catalogItem.Bundle.BundledItems.Count > 0;
        }

        public static CatalogItem GetFirstBundledItem(this CatalogItem bundle)
        {
            CatalogItem bundledItem = null;

            // Only the first bundled id is looked up, and in the bundle's own catalog version. The
            // result is null when the item, its Bundle or its list is null or empty.
            if (bundle?.Bundle?.BundledItems != null && bundle.Bundle.BundledItems.Count > 0)
            {
                string id = bundle.Bundle.BundledItems[0];
                bundledItem = PlayFabCatalogsCtrl.GetCatalogItem(bundle.CatalogVersion, id);
            }

            return bundledItem;
        }
    }
}
