/*
 * Holds one offer's data and formats its prices. Non-IAP prices are the plain number formatted
 * with "#0.##". IAP prices come from the store product once PurchaseModule is ready. The old IAP
 * price is the store price scaled by OldPrice/Price. The currency suffix is whatever remains after
 * digits and separators are stripped from the localized price string.
 */
using System;
using Network.Purchases;
using Network.Purchases.PurchaseManagers;
using Newtonsoft.Json;
using UnityEngine.Purchasing;

namespace UI.UGUI.Offers
{
    [Serializable]
    public struct OfferUIInfo
    {
        /// <summary>
        /// Newtonsoft's default settings serialize neither this private field nor the JsonIgnore
        /// property, so the end time has to be set in code.
        /// </summary>
        private DateTime? endTime;

        public string Id;
        public string Currency;
        public float Price;
        public float OldPrice;
        public int PayCount;
        public int BoughtTimes;
        public string IAP;
        public string BannerImageType;
        public string DisplayPattern;
        public string NameForSorting;
        public string[] Items;
        public string Type;
        public string Subtype;

        [JsonIgnore]
        public DateTime? EndTime
        {
            // Reads one minute earlier than stored, so a stored 12:00 reads as 11:59 and the offer
            // expires a minute early. Null stays null.
            get { return endTime?.AddMinutes(-1); }
            set { endTime = value; }
        }

        public DateTime? ShowTime;

        public string GetFormatedPrice()
        {
            // The store string is used only for IAP offers with a ready purchaser. Otherwise 4.5
            // gives "4.5", 10 gives "10" and 2.999 gives "3", plus the suffix.
            bool isRealMoney = Currency == "IAP" && PurchaseModule.IsPurchaserReady;
            if (isRealMoney)
            {
                return PurchaseModule.GetProductLocalizedInfo(PurchaseModule.PurchasableItemPrefix() + IAP);
            }

            return Price.ToString("#0.##") + GetHackCurrencySyfix();
        }

        public string GetFormattedOldPrice()
        {
            bool isRealMoney = Currency == "IAP" && PurchaseModule.IsPurchaserReady;
            if (isRealMoney)
            {
                Product product = PurchaseModule.GetProduct(PurchaseModule.PurchasableItemPrefix() + IAP);
                if (product != null && product.availableToPurchase)
                {
                    // With OldPrice 10 and Price 5 the ratio is 2, so a localized price of 2.99
                    // shows as "5.98". A Price of zero makes the ratio infinite, and the decimal
                    // cast then throws.
                    float newPrice = OldPrice / Price;
                    return (product.metadata.localizedPrice * (decimal) newPrice).ToString("#0.##")
                            + GetHackCurrencySyfix();
                }
            }

            // Used when the purchaser is not ready or the product is missing or unavailable.
            return OldPrice.ToString("#0.##") + GetHackCurrencySyfix();
        }

        private string GetHackCurrencySyfix()
        {
            // Non-IAP currencies get no suffix, and IAP offers get " $" until the purchaser is
            // ready.
            if (Currency != "IAP")
            {
                return string.Empty;
            }

            bool isPurchaseReady = PurchaseModule.IsPurchaserReady;
            if (isPurchaseReady)
            {
                return GetHackCurrencySyfix(PurchaseModule.PurchasableItemPrefix() + IAP);
            }

            return " $";
        }

        /// <summary>
        /// The iap argument is the full product id, with no prefix added. The fallback returns the
        /// number without any suffix.
        /// </summary>
        public static string GetFormatedIAPOldPrice(string iap, float oldPrice, float price)
        {
            bool isRealMoney = PurchaseModule.IsPurchaserReady;
            if (isRealMoney)
            {
                Product product = PurchaseModule.GetProduct(iap);
                if (product != null && product.availableToPurchase)
                {
                    float newPrice = oldPrice / price;
                    return (product.metadata.localizedPrice * (decimal) newPrice).ToString("#0.##")
                           + GetHackCurrencySyfix(iap);
                }
            }

            return oldPrice.ToString("#0.##");
        }

        /// <summary>
        /// Keeps what is left of the localized price after spaces, digits and the listed
        /// punctuation are removed, with one leading space. "$4.99" becomes " $" and "4,99 €"
        /// becomes " €", while any letters in the string remain.
        /// </summary>
        private static string GetHackCurrencySyfix(string iap)
        {
            string iapInfo = PurchaseModule.GetProductLocalizedInfo(iap);
            string[] symbolsToCut = new[]
            {
                " ",
                "1",
                "2",
                "3",
                "4",
                "5",
                "6",
                "7",
                "8",
                "9",
                "0",
                ".",
                ",",
                ":",
                ";",
                "'",
                "|",
                "\\",
                "/",
            };
            foreach (string symbol in symbolsToCut)
            {
                iapInfo = iapInfo.Replace(symbol, string.Empty);
            }

            return " " + iapInfo;
        }
    }
}
