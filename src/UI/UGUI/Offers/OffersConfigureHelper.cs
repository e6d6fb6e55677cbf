/*
 * Extension and static helpers that read offer JSON through dotted key paths with ArrGet. They
 * decide whether an offer, its popup or its banner should show, and they compute the rounded bonus
 * percentage. They also build slot views from a display pattern and item list, convert JSON to
 * OfferUIInfo, refresh counters and report offer analytics.
 */
using System;
using UnityEngine;
using PlayFab.Json;
using SolleTia.BackEnd;
using SolleTia.BackEnd.Inventory;
using Core.Metrica;
using Core;

namespace UI.UGUI.Offers
{
    public static class OffersConfigureHelper
    {
        /// <summary>
        /// The bonus percentage is rounded to a multiple of this value.
        /// </summary>
        private const int BONUS_ROUND = 10;

        /// <summary>
        /// The ownership check runs before the enable and state checks, so an offer with an item
        /// the player already owns is hidden whatever its flags say.
        /// </summary>
        public static bool NeedShowOffer(this JsonObject offerJson)
        {
            var enabled = offerJson.ArrGet<bool>("enable");
            var state = offerJson.ArrGet<string>("run.state");

            var items = offerJson.ArrGet<string[]>("items");
            if (items != null)
            {
                foreach (var item in items)
                {
                    // Both sides of each "a:b" entry are tested as catalog ids, so a match on
                    // either part hides the offer.
                    var split = item.Split(':');
                    foreach (var catalogId in split)
                    {
                        if (PlayFabCharacterCtrl.IsAvailableCharacter(catalogId))
                            return false;

                        if (PlayFabInventoryGuns.GetGunModelByPrototype(catalogId) != null)
                            return false;

                        if (UnlockableItemsManager.PlayerHasItem(catalogId))
                            return false;
                    }
                }
            }

            return enabled && state == "active";
        }

        public static bool NeedShowCommonOfferPopup(this JsonObject offerJson)
        {
            var showPopupOnLogin = offerJson.ArrGet<bool>("popup.enabled");
            var showed = offerJson.ArrGet<bool>("popup.showed");

            // A login popup needs the popup flag on, no earlier showing, and the offer itself to
            // be visible.
            return showPopupOnLogin && !showed && NeedShowOffer(offerJson);
        }

        public static bool NeedShowBanner(this JsonObject offerJson)
        {
            if (offerJson == null)
                return false;

            // Currency and content offers always get a banner, skipping the banner key, enable,
            // state and ownership checks.
            if (offerJson.IsCyclicOffer())
                return true;

            var showBanner = offerJson.ArrGet<string>("display.banner");
            if (showBanner == null) return false;

            return offerJson.NeedShowOffer();
        }

        public static int GetBonusValue(OfferUIInfo offerInfo)
        {
            // Example: old price 9.99 and price 4.99 give about 100.2%, which becomes 10.02 tens,
            // rounds to 10 and returns 100. Mathf.RoundToInt sends exact halves to the even
            // integer.
            var bonusPercent = (offerInfo.OldPrice - offerInfo.Price) / offerInfo.Price * 100;
            return Mathf.RoundToInt(bonusPercent / BONUS_ROUND) * BONUS_ROUND;
        }

        public static OfferUIHandler CreateSlotsForOffer(
            JsonObject offerJson,
            GameObject parent,
            GameObject prefab)
        {
            var pattern = offerJson.ArrGet<string>("display.pattern");
            var items = offerJson.ArrGet<string[]>("items");
            return CreateSlotsForOffer(pattern, items, GetOfferNameForSorting(offerJson),parent, prefab);
        }

        public static OfferUIHandler CreateSlotsForOffer(
            OfferUIInfo offerInfo,
            GameObject parent,
            GameObject prefab)
        {
            return CreateSlotsForOffer(
                offerInfo.DisplayPattern,
                offerInfo.Items,
                offerInfo.NameForSorting,
                parent,
                prefab);
        }

        private static OfferUIHandler CreateSlotsForOffer(
            string pattern,
            string[] items,
            string sortingName,
            GameObject parent,
            GameObject prefab)
        {
            // Without an items array no view is created and null is returned, which callers treat
            // as failure.
            if (items == null)
                return null;

            var offerGO = UIHelper.AddChild(parent, prefab);
            var offerView = offerGO.GetComponent<OfferUIHandler>();
            // The GameObject gets the zero-padded priority as its name.
            offerGO.name = sortingName;
            offerView.CreateSlotsFromPattern(items, pattern);
            return offerView;
        }

        public static OfferUIHandler CreateSlotForItem(
            string itemId,
            GameObject parent,
            GameObject prefab)
        {
            // A one-slot pattern, so a single item fills the view.
            var pattern = "X";
            var items = new [] {itemId};
            var itemGO = UIHelper.AddChild(parent, prefab);
            var itemView = itemGO.GetComponent<OfferUIHandler>();
            itemView.CreateSlotsFromPattern(items, pattern);
            return itemView;
        }

        public static OfferUIInfo GetOfferUIInfoFromOfferJson(JsonObject offerJson)
        {
            var id = offerJson.ArrGet<string>("id");
            var type = offerJson.ArrGet<string>("type");
            var subtype = offerJson.ArrGet<string>("subtype");
            var currency = offerJson.ArrGet<string>("pay.currency");
            var payCount = offerJson.ArrGet<int>("pay.count");
            var price = offerJson.ArrGet<float>("pay.price");
            var oldPrice = offerJson.ArrGet<float>("pay.oldprice");
            var iap = offerJson.ArrGet<string>("pay.iap");
            var endTime = offerJson.ArrGet<DateTime?>("run.endtime");
            var boughtTimes = offerJson.ArrGet<int>("run.boughttimes");
            var showTime = offerJson.ArrGet<DateTime?>("run.showtime");
            var displayPattern = offerJson.ArrGet<string>("display.pattern");
            var showBanner = offerJson.ArrGet<string>("display.banner");
            var sortingName = GetOfferNameForSorting(offerJson);
            // Every field is read independently, so a missing key only affects its own field.
            var items = offerJson.ArrGet<string[]>("items");
            
            return new OfferUIInfo
            {
                Id = id,
                Currency = currency,
                Price = price,
                OldPrice = oldPrice,
                PayCount = payCount,
                EndTime = endTime,
                BoughtTimes = boughtTimes,
                BannerImageType = showBanner,
                DisplayPattern = displayPattern,
                NameForSorting = sortingName,
                ShowTime = showTime,
                IAP = iap,
                Items = items,
                Type = type,
                Subtype = subtype
            };
        }

        public static void UpdateOfferCounters(JsonObject offerJson, OfferUIHandler offerHandler)
        {
            var payCount = offerJson.ArrGet<int>("pay.count");
            var boughtTimes = offerJson.ArrGet<int>("run.boughttimes");
            var endTime = offerJson.ArrGet<DateTime?>("run.endtime");
            // Only the counter and timer fields are filled; the rest of this OfferUIInfo keeps its
            // defaults.
            var info = new OfferUIInfo()
            {
                PayCount = payCount,
                BoughtTimes = boughtTimes,
                EndTime = endTime
            };
            offerHandler.UpdateCounterAndTimerEndValue(info);
        }

        private static string GetOfferNameForSorting(JsonObject offerJson)
        {
            var priority = offerJson.ArrGet<int>("display.priority");
            // Zero-padding makes string order match numeric order up to four digits. Example: 7
            // becomes "0007", which sorts before "0012".
            return priority.ToString("0000");
        }

        public static bool IsCyclicOffer(this JsonObject offerJson)
        {
            var type = offerJson.ArrGet<string>("type");

            // Cyclic means exactly the currency and content types, the same two values
            // IsCurrencyOffer and IsContentOffer test.
            return type == "currency" || type == "content"; 
        }

        public static bool IsCurrencyOffer(this JsonObject offerJson)
        {
            var type = offerJson.ArrGet<string>("type");
            return type == "currency";
        }

        public static bool IsContentOffer(this JsonObject offerJson)
        {
            var type = offerJson.ArrGet<string>("type");
            return type == "content";
        }

        public static ShowedOfferType GetOfferShowedType(this JsonObject offerJson)
        {
            if (offerJson == null)
                return ShowedOfferType.Unknown;
            // A type key with any other value counts as Common; only a missing key or null JSON
            // gives Unknown.
            if (offerJson.ContainsKey("type"))
            {
                var type = offerJson.ArrGet<string>("type");
                if (type == "content")
                    return ShowedOfferType.Content;

                if (type == "currency")
                    return ShowedOfferType.Currency;

                return ShowedOfferType.Common;
            }

            return ShowedOfferType.Unknown;
        }

        public static void MetricOffer(OfferUIInfo offerInfo, string offerAction)
        {
            try
            {
                // Nothing is reported unless both ShowTime and EndTime are set. The report sends
                // seconds since the offer was shown, seconds left until it ends, and the price
                // truncated to an int.
                if (offerInfo.ShowTime == null)
                    return;

                if (offerInfo.EndTime != null)
                    Core.Metrica.Metrica.ReportEventOffer(
                        offerInfo.Id,
                        (int) offerInfo.Price,
                        offerInfo.Type ?? string.Empty,
                        offerInfo.Subtype ?? string.Empty,
                        offerInfo.Items,
                        (int) (PlayFabCtrl.ServerTime - (DateTime) offerInfo.ShowTime).TotalSeconds,
                        (int) ((DateTime) offerInfo.EndTime - PlayFabCtrl.ServerTime).TotalSeconds,
                        offerAction);
            }
            catch (Exception e)
            {
                // Any failure is logged to analytics and swallowed, so reporting never interrupts
                // the offer UI.
                Core.Debug.LogErrorAnalytics(string.Format("AppMetrica MetricOffer: {0}", e));
            }
        }

        public static string GetTitleDescription(ShowedOfferType offerType)
        {
            // The offer type is ignored; every type gets the same localized title.
            return Localization.Get("offers_limited_time_offer", true);
        }
    }
}
