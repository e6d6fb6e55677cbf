/*
 * Builds the view data for one miner from PlayFab catalog items. The item's CustomData JSON gives
 * the settings, which point to a regular IAP bundle, a discount IAP bundle and the item issued
 * daily; the constructor reads instant currency, price and per-day currencies from those items.
 * The overload with an inventory instance adds expiration and the next part date. DiscountMiner
 * then picks regular or discount values in the Get methods, and the time-based members compare
 * against PlayFab server time on each read.
 */
using System;
using System.Linq;
using SolleTia.BackEnd;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;

namespace UI.UGUI
{
    public class MinerUIInfo
    {
        private const int BONUS_ROUND = 10;
        private const int SECONDS_IN_ONE_DAY = 86400;

        public MinerUIInfo(CatalogItem catalogItem, MinerViewMode mode)
        {
            this.Id = catalogItem.ItemId;
            this.MinerViewMode = mode;
            if (catalogItem.Consumable.UsagePeriod != null)
            {
                // UsagePeriod is in seconds and integer division drops partial days, e.g.
                // 2,592,000 s gives 30 and 100,000 s gives 1; with no period, LifeTimeDays stays
                // 0.
                this.LifeTimeDays = catalogItem.Consumable.UsagePeriod.Value / SECONDS_IN_ONE_DAY;
            }

            this.minerSettings = PlayFabSimpleJson.DeserializeObject<PlayFabMinerSettings>(catalogItem.CustomData);

            this.IAP = this.minerSettings.IAPBundle.ItemId;
            this.DiscountIAP = this.minerSettings.DiscountInap.ItemId;

            CatalogItem mItem = PlayFabCatalogsCtrl.GetCatalogItem(minerSettings.IAPBundle.Catalog, IAP);
            // When the bundle or its currencies are missing, the name becomes null and the count
            // keeps its previous value, which is why the count is passed by ref.
            ExtractCurrenciesDataFromBundle(mItem, out CurrencyInstantName, ref CurrencyInstantCount);

            CatalogItem dItem = PlayFabCatalogsCtrl.GetCatalogItem(minerSettings.DiscountInap.Catalog, DiscountIAP);
            ExtractCurrenciesDataFromBundle(dItem, out CurrencyDiscountInstantName, ref CurrencyDiscountInstantCount);

            // A price of 0 is used when the catalog item is not found.
            this.BuyPrice = mItem?.GetRealMoneyPrice() ?? default(float);
            this.BuyDiscountPrice = dItem?.GetRealMoneyPrice() ?? default(float);

            CatalogItem milkItem = PlayFabCatalogsCtrl.GetCatalogItem(minerSettings.ItemIssue.Catalog, minerSettings.ItemIssue.ItemId);
            // One entry per bundled currency, in the dictionary's enumeration order; index 0 is
            // used as the main currency and index 1 as the second.
            this.CurrenciesPerDay = new CurrencyInfo[milkItem.Bundle.BundledVirtualCurrencies.Count];
            int i = 0;
            foreach (var item in milkItem.Bundle.BundledVirtualCurrencies)
            {
                var currencyName = item.Key;
                var currencyCount = item.Value;
                this.CurrenciesPerDay[i++] = new CurrencyInfo() { CurrencyName = currencyName, CurrencyCount = currencyCount};
            }
        }

        public MinerUIInfo(CatalogItem catalogItem, MinerViewMode mode, ItemInstance itemInstance) : this(catalogItem, mode)
        {
            if (itemInstance == null)
            {
                return;
            }

            // Expiration stays null when the instance has none.
            this.EndTime = itemInstance.Expiration;

            if (itemInstance.CustomData == null)
            {
                return;
            }

            if (itemInstance.CustomData.ContainsKey("DateOfReceiptOfPart"))
            {
                // The stored value is a millisecond count parsed as long; long.Parse throws on
                // non-numeric data.
                var milliSeconds = long.Parse(itemInstance.CustomData["DateOfReceiptOfPart"]);
                this.NextPartDate = PlayFabUtilities.ToDateTimeFromJavaMilliseconds(milliSeconds);
            }
        }

        /// <summary>
        /// Read on every access, so the time checks below follow server time without rebuilding the
        /// object.
        /// </summary>
        private DateTime GrantMinersServerTime => PlayFabCtrl.ServerTime;
        public bool DiscountMiner { get; set; }

        public string GetIAP()
        {
            return this.DiscountMiner ? this.DiscountIAP : this.IAP;
        }

        public float GetBuyPrice()
        {
            return this.DiscountMiner ? this.BuyDiscountPrice : this.BuyPrice;
        }

        public int GetBenefit()
        {
            return this.DiscountMiner ? this.DiscountBenefit : this.Benefit;
        }

        public uint GetCurrencyInstantCount()
        {
            return DiscountMiner ? CurrencyDiscountInstantCount : CurrencyInstantCount;
        }

        public string GetCurrencyInstantName()
        {
            return DiscountMiner ? CurrencyDiscountInstantName : CurrencyInstantName;
        }

        public string Id { get; }

        private string IAP { get; }

        private string DiscountIAP { get; }

        private float BuyPrice { get; }

        private float BuyDiscountPrice { get; }

        private int Benefit
        {
            get
            {
                // Percent saved relative to the buy price, rounded to a multiple of 10. Original
                // 10 and price 6 give 66.7, then 6.67 rounds to 7, giving 70. Mathf.RoundToInt
                // rounds exact halves to even, so 25 becomes 20.
                var bonus = ((this.minerSettings.OriginalPrice - this.BuyPrice) / this.BuyPrice) * 100;
                return Mathf.RoundToInt(bonus / 10) * BONUS_ROUND;
            }
        }

        private int DiscountBenefit
        {
            get
            {
                var bonus = ((this.minerSettings.OriginalPrice - this.BuyDiscountPrice) / this.BuyDiscountPrice) * 100;
                return Mathf.RoundToInt(bonus / 10) * BONUS_ROUND;
            }
        }

        public string NameLocalizationKey => this.minerSettings.Name;

        public float OriginalPrice => this.minerSettings.OriginalPrice;

        public bool IsActiveMiner => PlayFabInventoryCtrl.ConstainsItemId(this.Id);

        public bool IsMinerActivated => this.NextPartDate != null;

		/// <summary>
		/// Ready only once the next part date is strictly earlier than server time; no date means
		/// not ready.
		/// </summary>
		public bool IsNextPartReady()
		{
			if (!this.NextPartDate.HasValue)
			{
				return false;
			}
			return this.NextPartDate.Value < this.GrantMinersServerTime;
		}

		/// <summary>
		/// True when a ready part has waited more than a full day, e.g. 25 hours past its date.
		/// </summary>
		public bool IsPlayerMissedReward
		{
			get
			{
				if (!IsNextPartReady())
				{
					return false;
				}
				return this.NextPartDate != null &&
					   (this.GrantMinersServerTime - NextPartDate.Value).TotalDays > 1.0d;
			}
		}

		/// <summary>
		/// Counts up over a fixed 24-hour window: 6 hours left gives 100 - 25 = 75, and more than
		/// 24 hours left gives a negative value clamped to 0.
		/// </summary>
		public int NextPartProgressPercent
        {
            get
            {
                if (this.IsNextPartReady())
                {
                    return 100;				//show 100% if reward is ready
                }

                if (!this.NextPartDate.HasValue)
                {
                    return 0;
                }

                var timeSpan = this.NextPartDate.Value - this.GrantMinersServerTime;
                var last = (float)timeSpan.TotalMilliseconds;
                var total = (float)new TimeSpan(24, 0, 0).TotalMilliseconds;
                var percent = 100 - Mathf.CeilToInt(last / total * 100);
                return Mathf.Clamp(percent, 0, 100);
            }
        }

        public DateTime? NextPartDate { get; }

        /// <summary>
        /// Needs both NextPartDate and EndTime, since .Value is read on each. The earlier date is
        /// the target, and a past target is rolled forward by whole elapsed days plus one: 30 hours
        /// overdue gives 1 day, so target plus 2 days leaves 18 hours.
        /// </summary>
        public TimeSpan NextPartWithServerTimeDifference
        {
            get
            {
                var NextPartDate = this.NextPartDate.Value < this.EndTime.Value ? this.NextPartDate.Value : this.EndTime.Value;
                var leftDays = (int)(this.GrantMinersServerTime - NextPartDate).TotalDays;
                return NextPartDate > this.GrantMinersServerTime ?
                    NextPartDate - this.GrantMinersServerTime : NextPartDate.AddDays(leftDays + 1) - this.GrantMinersServerTime;
            }
        }

        public MinerViewMode MinerViewMode { get; }

        public uint LifeTimeDays { get; }

        public DateTime? EndTime { get; }

        public bool HasSecondCurency => CurrenciesPerDay.Length > 1;

        public uint CurrencyInstantCount;
        public string CurrencyInstantName;

        public uint CurrencyDiscountInstantCount;
        public string CurrencyDiscountInstantName;

        public CurrencyInfo[] CurrenciesPerDay;

        private PlayFabMinerSettings minerSettings;

        /// <summary>
        /// Uses the first key of the bundle's virtual currencies; the count is written only when a
        /// name was found.
        /// </summary>
        private void ExtractCurrenciesDataFromBundle(CatalogItem bundle, out string currencyName, ref uint currencyCount)
        {
            currencyName = bundle?.Bundle?.BundledVirtualCurrencies?.Keys.FirstOrDefault();
            if (currencyName == null)
            {
                return;
            }
            currencyCount = bundle.Bundle.BundledVirtualCurrencies[currencyName];
        }
    }

    [Serializable]
    public struct CurrencyInfo
    {
        public string CurrencyName;
        public uint CurrencyCount;

        /// <summary>
        /// Plain uint multiplication, e.g. 5 per day for 30 days gives 150.
        /// </summary>
        public uint GetCurrencyForAllTimeCount(uint lifeTimeDays)
        {
            return CurrencyCount * lifeTimeDays;
        }
    }

    /// <summary>
    /// Shape of the miner's catalog CustomData JSON, read with PlayFabSimpleJson.
    /// </summary>
    [Serializable]
    public class PlayFabMinerSettings
    {
        [Serializable]
        public class ItemIssueSettings
        {
			public string Catalog;
            public string ItemId;
		}

        public ItemIssueSettings ItemIssue;
        public ItemIssueSettings IAPBundle;
        public ItemIssueSettings DiscountInap;
        public float OriginalPrice;

        /// <summary>
        /// When Name is null, MinerUIHandler leaves the title unchanged.
        /// </summary>
        [JetBrains.Annotations.CanBeNull]
        public string Name;
    }
}
