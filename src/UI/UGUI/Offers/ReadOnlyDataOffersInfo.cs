/*
 * Holds the offers state read from outside into the FilterParams fields, and builds lookups from
 * it. RefreshOffersList removes offers that should not be shown from the raw array itself, indexes
 * the rest by their "id" into Offers, and records end times for offers that are not cyclic.
 * NeedRefreshCyclicOffers and NeedRefreshCommonOffers compare those stored times with PlayFab
 * server time.
 */
using System.Collections.Generic;
using SolleTia.BackEnd;
using PlayFab.Json;

namespace UI.UGUI.Offers
{
	[System.Serializable]
	public class ReadOnlyDataOffersInfo
	{
		#region FilterParams
		/// <summary>
		/// Raw offers. ValidateOffersList removes entries from this array itself, so rejected
		/// offers are gone from it after a refresh.
		/// </summary>
		public JsonArray offers;
		public int lastCyclicGenerateLevel;
		public long currencyOffersRefreshTime;
		public long contentOffersRefreshTime;
		#endregion
		
		/// <summary>
		/// Rebuilt from scratch by each RefreshOffersList call.
		/// </summary>
		public Dictionary<string, JsonObject> Offers = new Dictionary<string, JsonObject>();

		/// <summary>
		/// End times of the non-cyclic offers only, keyed by offer id.
		/// </summary>
		private Dictionary<string, System.DateTime> commonOffersEndTimes = new Dictionary<string, System.DateTime>();

		/// <summary>
		/// Следует ли провести обновление <br></br>
		/// Дата сравнивается с серверными часами
		/// </summary>
		public bool NeedRefreshCyclicOffers
		{
			get
			{
				// All three zero means no cyclic data has been set, so no refresh is requested.
				if ((lastCyclicGenerateLevel == 0)
				    && (currencyOffersRefreshTime == 0)
				    && (contentOffersRefreshTime == 0))
					return false;
				
				// Takes the earlier of the two times. For example, 1000 and 5000 give 1000, so the
				// refresh is due once the first one passes. A zero in either field is always the
				// smaller value.
				var milli = currencyOffersRefreshTime < contentOffersRefreshTime
					? currencyOffersRefreshTime : contentOffersRefreshTime;

				
				// The stored refresh time is in Java milliseconds; a refresh is due once it has passed.
				var result = PlayFabCtrl.ServerTime >= milli.ToDateTimeFromJavaMilliseconds();

				return result;
			}
		}

		public bool NeedRefreshCommonOffers
		{
			get
			{
				// True as soon as any end time is earlier than server time; an empty map gives
				// false.
				foreach (var key in commonOffersEndTimes)
				{
					if (PlayFabCtrl.ServerTime > key.Value)
					{
						return true;
					}
				}

				return false;
			}
		}
		
		/// <summary>
		/// Обновляем список предложений
		/// </summary>
		public void RefreshOffersList()
		{
			// Cleared first, so a null array leaves Offers empty.
			Offers.Clear();
			if (offers == null)
				return;
			
			ValidateOffersList();
			
			foreach (var offersObject in offers)
			{
				JsonObject jsonOfferItem = (JsonObject) offersObject;
				
				// Entries without a string id are skipped. With duplicate ids, the later entry
				// replaces the earlier one.
				if (!(jsonOfferItem["id"] is string currentOfferId))
					continue;

				Offers[currentOfferId] = jsonOfferItem;
			}
			
			FillCommonEndTimes();
		}
		
		/// <summary>
		/// Удаляем все оффера, которые не нужно показывать
		/// </summary>
		private void ValidateOffersList()
		{
			// Rejected entries are collected first and removed afterwards, because removing them
			// while enumerating the same array would break the foreach.
			List<JsonObject> jsonOfferItemsForRemove = new List<JsonObject>();
            
			foreach (var offersObject in offers)
			{
				JsonObject jsonOfferItem = (JsonObject) offersObject;
				
				if(!OffersConfigureHelper.NeedShowOffer(jsonOfferItem))
					jsonOfferItemsForRemove.Add(jsonOfferItem);
			}
			
			foreach (var jsonObject in jsonOfferItemsForRemove)
			{
				offers.Remove(jsonObject);
			}
		}
		
		/// <summary>
		/// Заполняем список дат общих офферов
		/// </summary>
		private void FillCommonEndTimes()
		{
			// The keys come from the Offers dictionary, so each id is unique and Add cannot meet a
			// duplicate.
			commonOffersEndTimes.Clear();

			foreach (var key in Offers)
			{
				var endtime = OffersParseHelper.ArrGet<System.DateTime?>(key.Value, "run.endtime");

				// Offers whose "run.endtime" lookup yields null, and cyclic offers, get no entry.
				if (endtime != null && !OffersConfigureHelper.IsCyclicOffer(key.Value))
					commonOffersEndTimes.Add(key.Key, endtime.Value);
			}
		}
	}
}
