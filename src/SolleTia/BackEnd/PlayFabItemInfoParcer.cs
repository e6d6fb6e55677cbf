/*
 * Reads display text for catalog items from the JSON in their CustomData and returns it localized.
 * An ItemInfo is built either from a CatalogItem directly or from an ItemInstance, whose ItemId is
 * looked up in the chests catalog. CustomData that contains an info object is read in the four-key
 * layout. Without one, the TitleName and DescriptionShort keys at the top level are used instead.
 * Each text property falls back to its sibling field and then to a fixed placeholder.
 */
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using UI.UGUI;

namespace SolleTia.BackEnd
{
    public static class PlayFabItemInfoParcer
    {
        private const string DATA_CODE_INFO = "info";

        private const string DATA_CODE_INFO_TITLE = "title";
        private const string DATA_CODE_INFO_TITLE_CARD = "cardTitle";
        private const string DATA_CODE_INFO_DESCRIPTION = "desc";
        private const string DATA_CODE_INFO_DESCRIPTION_SHOT = "descShot";

        private const string OLD_DATA_CODE_INFO_TITLE = "TitleName";
        private const string OLD_DATA_CODE_INFO_DESCRIPTION_SHOT = "DescriptionShort";

        /// <summary>
        /// default(ItemInfo) leaves every field null, which the properties treat the same as empty
        /// and answer with their placeholders.
        /// </summary>
        public struct ItemInfo
        {
            /// <summary>
            /// These fields hold localization keys, not final text; the properties pass them
            /// through Localization.Get.
            /// </summary>
            private string title;
            private string cardTitle;
            private string description;
            private string descriptionShort;

            public ItemInfo(ItemInstance itemInstance)
            {
                // A struct constructor must assign every field before calling an instance method
                // such as InitFromCatalogItem. Starting from empty strings also lets absent keys
                // fall through to the fallbacks.
                title = string.Empty;
                cardTitle = string.Empty;
                description = string.Empty;
                descriptionShort = string.Empty;

                // A null instance leaves all fields empty, so every property returns its
                // placeholder.
                if (itemInstance != null)
                {
                    var catalogItem = PlayFabCatalogsCtrl.FindCatalogItem(itemInstance.ItemId,
                        "chests");

                    InitFromCatalogItem(catalogItem);
                }
            }

            public ItemInfo(CatalogItem catalogItem)
            {
                title = string.Empty;
                cardTitle = string.Empty;
                description = string.Empty;
                descriptionShort = string.Empty;
                
                InitFromCatalogItem(catalogItem);
            }

            /// <summary>
            /// Example: CustomData in the top-level layout with only TitleName "k" sets title to
            /// "k" and leaves cardTitle empty. Both Title and CardTitle then return
            /// Localization.Get("k", true).
            /// </summary>
            public string Title
            {
                get
                {
                    if (string.IsNullOrEmpty(title) == false)
                        return Localization.Get(title, true);

                    if (string.IsNullOrEmpty(cardTitle) == false)
                        return Localization.Get(cardTitle, true);

                    return "Title";
                }
            }

            public string CardTitle
            {
                get
                {
                    if (string.IsNullOrEmpty(cardTitle) == false)
                        return Localization.Get(cardTitle, true);

                    if (string.IsNullOrEmpty(title) == false)
                        return Localization.Get(title, true);

                    return "Title";
                }
            }

            /// <summary>
            /// Description and DescriptionShort mirror each other: each prefers its own key, then
            /// the other's, then "NoN". The top-level layout has no full description, so
            /// Description returns the short one there.
            /// </summary>
            public string Description
            {
                get
                {
                    if (string.IsNullOrEmpty(description) == false)
                        return Localization.Get(description, true);

                    if (string.IsNullOrEmpty(descriptionShort) == false)
                        return Localization.Get(descriptionShort, true);

                    return "NoN";
                }
            }

            public string DescriptionShort
            {
                get
                {
                    if (string.IsNullOrEmpty(descriptionShort) == false)
                        return Localization.Get(descriptionShort, true);

                    if (string.IsNullOrEmpty(description) == false)
                        return Localization.Get(description, true);

                    return "NoN";
                }
            }

            private void InitFromCatalogItem(CatalogItem catalogItem)
            {
                if (catalogItem == null)
                    return;

                // A CustomData that does not deserialize to a JSON object leaves all fields empty.
                var jsonObject = JsonWrapper.DeserializeObject<object>(catalogItem.CustomData) as JsonObject;

                if (jsonObject == null)
                    return;

                // When info exists but is not an object, ParceAsNew receives null and returns, and
                // the top-level keys are not tried.
                if (jsonObject.ContainsKey(DATA_CODE_INFO))
                    ParceAsNew(jsonObject[DATA_CODE_INFO] as JsonObject);
                else
                    ParceAsOld(jsonObject);

            }

            private void ParceAsNew(JsonObject infoObject)
            {
                if (infoObject == null)
                    return;

                // The as cast yields null for a non-string value, which the properties treat like
                // a missing key.
                if (infoObject.ContainsKey(DATA_CODE_INFO_TITLE))
                    title = infoObject[DATA_CODE_INFO_TITLE] as string;

                if (infoObject.ContainsKey(DATA_CODE_INFO_TITLE_CARD))
                    cardTitle = infoObject[DATA_CODE_INFO_TITLE_CARD] as string;

                if (infoObject.ContainsKey(DATA_CODE_INFO_DESCRIPTION))
                    description = infoObject[DATA_CODE_INFO_DESCRIPTION] as string;

                if (infoObject.ContainsKey(DATA_CODE_INFO_DESCRIPTION_SHOT))
                    descriptionShort = infoObject[DATA_CODE_INFO_DESCRIPTION_SHOT] as string;
            }

            private void ParceAsOld(JsonObject dataObject)
            {
                if (dataObject.ContainsKey(OLD_DATA_CODE_INFO_TITLE))
                    title = dataObject[OLD_DATA_CODE_INFO_TITLE] as string;

                if (dataObject.ContainsKey(OLD_DATA_CODE_INFO_DESCRIPTION_SHOT))
                    descriptionShort = dataObject[OLD_DATA_CODE_INFO_DESCRIPTION_SHOT] as string;
            }
        }
    }
}
