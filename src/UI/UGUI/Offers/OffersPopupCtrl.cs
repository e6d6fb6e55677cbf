/*
 * Decides which offer types the popup shows and in what order, using a static queue of
 * ShowedOfferType. ConfigureForPopup fills the queue for the chosen configuration, keeping only
 * types that have offers and whose per-type cooldown has passed. OffersPopupPanel then reads
 * NextOffersType, consumes sets through GetNextOffersSet and calls UnlockConfiguration when it
 * closes. A cooldown is the last-shown server time, saved in PlayerPrefs as milliseconds under the
 * player id joined with the type name. ShowPopupFromBanner skips configuration: it fills the queue
 * with one type and opens the window itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.Json;
using SolleTia.BackEnd;
using UnityEngine;

namespace UI.UGUI.Offers
{
    public static class OffersPopupCtrl
    {
        public static bool CanShowNextOffers => currentShowQueue.Count > 0;
        /// <summary>
        /// Peek throws on an empty queue, so check CanShowNextOffers first.
        /// </summary>
        public static ShowedOfferType NextOffersType => currentShowQueue.Peek();
        public static bool Configured { get; private set; } = false;
        /// <summary>
        /// Set only by ShowPopupFromBanner for common offers. GetCommonPopupOffers clears it once
        /// it finds that offer.
        /// </summary>
        private static string ConcreteOfferId { get; set; } = null;

        private static Queue<ShowedOfferType> currentShowQueue = new Queue<ShowedOfferType>();
        /// <summary>
        /// Kept from configure until unlock. IgnoreWithReset makes TryAddInQueue skip cooldown
        /// checks and makes UnlockConfiguration restart all cooldowns.
        /// </summary>
        private static CooldownPolicy LastUsedCooldownPolicy;

        // Choose policy to show popup
        // Default: on app start. Try to show all popup in order: currency, content, common. Each show, when offer with type exist and its cooldown pass
        // CurrencyAndContent: Works same as Default, but show only first two popup type
        // RandomOneOfCyclic: lock currency and content, or show only one of them
        // RandomOneOfCyclicAndCommon: lock currency and content, or show only one of them and Common popup always after
        public static void ConfigureForPopup(OffersPopupConfiguration configuration = OffersPopupConfiguration.Default, CooldownPolicy cooldownPolicy = CooldownPolicy.Consider)
        {
            // Under Consider, nothing changes unless some type is due, and an existing
            // configuration is kept. Any other policy always rebuilds the queue. The due check
            // here still sees the policy stored by the previous call.
            if (cooldownPolicy == CooldownPolicy.Consider)
            {
                if (!CanShowAnyOfferInPopupByCooldown())
                {
                    return;
                }
                if (Configured)
                {
                    return;
                }
            }
            Configured = true;
            // Stored before the queue is filled, because TryAddInQueue reads it.
            LastUsedCooldownPolicy = cooldownPolicy;          

            currentShowQueue.Clear();
            switch (configuration)
            {
                case OffersPopupConfiguration.Default:
                    // Under Consider, checking a type that has no stored time writes the current
                    // time for it and counts it as due.
                    TryAddInQueue(ShowedOfferType.Currency);
                    TryAddInQueue(ShowedOfferType.Content);
                    TryAddInQueue(ShowedOfferType.Common);
                    break;
                case OffersPopupConfiguration.CurrencyAndContent:
                    TryAddInQueue(ShowedOfferType.Currency);
                    TryAddInQueue(ShowedOfferType.Content);
                    break;
                case OffersPopupConfiguration.RandomOneOfCyclic:
                    // Random.value above 0.5 picks Currency, otherwise Content, so each is picked
                    // about half the time. If the picked type cannot be added, this slot adds
                    // nothing and the other type is not tried.
                    TryAddInQueue(UnityEngine.Random.value > 0.5f ? ShowedOfferType.Currency : ShowedOfferType.Content);
                    break;
                case OffersPopupConfiguration.RandomOneOfCyclicAndCommon:
                    TryAddInQueue(UnityEngine.Random.value > 0.5f ? ShowedOfferType.Currency : ShowedOfferType.Content);
                    TryAddInQueue(ShowedOfferType.Common);
                    break;
                default:
                    break;
            }
        }

        public static void TryShowPopup()
        {
            WindowManager.CheckCustomWindows();
        }

        // Unlock configuration after popup close
        // Popup ignore show if configuration is locked
        public static void UnlockConfiguration()
        {
            // Clearing Configured lets the next Consider call rebuild the queue. After an
            // IgnoreWithReset show, every type is stamped with now, so each waits a full cooldown.
            Configured = false;
            if(LastUsedCooldownPolicy == CooldownPolicy.IgnoreWithReset)
            {
                RefreshAllCooldowns();
            }
            // Resets the policy so later TryAddInQueue calls check cooldowns again.
            LastUsedCooldownPolicy = CooldownPolicy.Unnown;
        }

        // Trying add Offer type to show queue
        public static void TryAddInQueue(ShowedOfferType offerType)
        {
            // With IgnoreWithReset, a type is queued even when it has no offers. The panel then
            // skips its empty or null set.
            if (LastUsedCooldownPolicy == CooldownPolicy.IgnoreWithReset || CanShowOffer(offerType))
            {
                currentShowQueue.Enqueue(offerType);
            }
        }

        // Forced to show popup with concrete offerId (from banner)
        public static void ShowPopupFromBanner(string offerId)
        {
            // Unknown ids are logged and leave the queue untouched.
            if (!PlayFabOffersCtrl.Offers.ContainsKey(offerId))
            {
                Core.Debug.LogErrorUI($"Не могу отрисовать оффер! Нет таких больше. Ид = {offerId}");
                return;
            }
            // Replaces the queue with exactly one type and leaves Configured and the stored policy
            // unchanged.
            currentShowQueue.Clear();
            var offer = PlayFabOffersCtrl.Offers[offerId];
            if (OffersConfigureHelper.IsCurrencyOffer(offer))
            {
                currentShowQueue.Enqueue(ShowedOfferType.Currency);
            }
            else if (OffersConfigureHelper.IsContentOffer(offer))
            {
                currentShowQueue.Enqueue(ShowedOfferType.Content);
            }
            else
            {
                // Only the common path pins a specific offer, because a currency or content set
                // already contains every offer of its type.
                ConcreteOfferId = offerId;
                currentShowQueue.Enqueue(ShowedOfferType.Common);
            }
            WindowManager.GetWindow<OffersPopupPanel>().ShowWindow();
        }

        // Is any offer with cooldown pass exist
        public static bool CanShowAnyOfferInPopupByCooldown()
        {
            // Uses the variant that stores nothing, so calls from the panel's ShowState getter
            // never write cooldowns.
            if(LastUsedCooldownPolicy == CooldownPolicy.IgnoreWithReset)
            {
                return true;
            }
            if (CanShowOfferWithoutStoringTime(ShowedOfferType.Common))
            {
                return true;
            }
            if (CanShowOfferWithoutStoringTime(ShowedOfferType.Content))
            {
                return true;
            }
            if (CanShowOfferWithoutStoringTime(ShowedOfferType.Currency))
            {
                return true;
            }
            return false;
        }

        // Same as CanShowOffer, but a type with no stored time counts as due and nothing is written
        private static bool CanShowOfferWithoutStoringTime(ShowedOfferType offerType)
        {
            // A missing key short-circuits the || before NeedShowOfferInPopupByCooldown runs,
            // which is what keeps this check from writing.
            return OffersForPopupExists(offerType)
                && (!PlayerPrefs.HasKey(PlayFabCtrl.PlayFabId + offerType.ToString()) || NeedShowOfferInPopupByCooldown(offerType));
        }

        // Is Offer from type: exist and regular for show
        public static bool CanShowOffer(ShowedOfferType offerType)
        {
            // For a type with no stored time, NeedShowOfferInPopupByCooldown stores now and
            // returns true, which starts that type's cooldown.
            return OffersForPopupExists(offerType) && NeedShowOfferInPopupByCooldown(offerType);
        }

        // Getting concrete type offers form popup
        public static List<JsonObject> GetNextOffersSet()
        {
            // Each call consumes one queued type. The result can be null or empty, and callers
            // move on in that case.
            if (currentShowQueue.Count <= 0)
            {
                return null;
            }
            ShowedOfferType offerType = currentShowQueue.Dequeue();
            List<JsonObject> offers = GetOffersSetByType(offerType);
            return offers;
        }

        // Returns offers with concrete show type
        static List<JsonObject> GetOffersSetByType(ShowedOfferType offerType)
        {
            switch (offerType)
            {
                case ShowedOfferType.Common:
                    return GetCommonPopupOffers();
                case ShowedOfferType.Content:
                case ShowedOfferType.Currency:
                    return GetPopupOffersByType(offerType);
                default: break;
            }
            // Unknown and other types yield null.
            return null;
        }
        
        // Returns one offer form common popup
        static List<JsonObject> GetCommonPopupOffers()
        {
            var relevantOffers = new List<JsonObject>();

            foreach (var offer in PlayFabOffersCtrl.Offers)
            {
                // The pinned banner offer wins over the random choice even when
                // NeedShowCommonOfferPopup would reject it. It is pinned only once. If its id is
                // no longer in the dictionary, ConcreteOfferId stays set.
                if(ConcreteOfferId == offer.Key)
                {
                    ConcreteOfferId = null;
                    return new List<JsonObject>() { offer.Value };
                }

                if (OffersConfigureHelper.NeedShowCommonOfferPopup(offer.Value))
                {
                    relevantOffers.Add(offer.Value);
                }
            }
            if (relevantOffers.Count <= 0)
            {
                return null;
            }

            // The upper bound of the integer Random.Range is exclusive, so with 3 candidates the
            // index is 0, 1 or 2.
            JsonObject selectedOffer = relevantOffers[UnityEngine.Random.Range(0, relevantOffers.Count)];
            return new List<JsonObject>() { selectedOffer };
        }

        // Returns offers set with concrete type
        static List<JsonObject> GetPopupOffersByType(ShowedOfferType offerType)
        {
            Dictionary<string, JsonObject>.ValueCollection offersCollection = PlayFabOffersCtrl.Offers.Values;
            // Matches the raw "type" string rather than going through OffersConfigureHelper, and
            // can return an empty list.
            return offersCollection.Where(offer =>
            {
                string type = OffersParseHelper.ArrGet<string>(offer, "type");
                if (type == "currency" && offerType == ShowedOfferType.Currency)
                {
                    return true;
                }
                if (type == "content" && offerType == ShowedOfferType.Content)
                {
                    return true;
                }
                return false;
            }).ToList();
        }
        
        // Return true if last showed time pass full time for this offer type
        // Else returns false
        // refresh last showed cooldown
        static bool NeedShowOfferInPopupByCooldown(ShowedOfferType offerType)
        {
            // Player id plus enum name, so cooldowns are kept per player and per type on this
            // device.
            var showedTimeKey = PlayFabCtrl.PlayFabId + offerType.ToString();
            if (PlayerPrefs.HasKey(showedTimeKey))
            {
                string timeKey = PlayerPrefs.GetString(showedTimeKey);
                // The value is written only by RefreshCooldown as a decimal long.
                long time = long.Parse(timeKey);
                var lastTimeShowed = MathHelper.ToDateTimeFromJavaMilliseconds(time);
                var cooldown = GetPopupCooldown(offerType);
                // The comparison is strict. With the last show at 10:00 and a 2 hour cooldown, the
                // type is not due at 12:00 but is due just after.
                return lastTimeShowed + cooldown < PlayFabCtrl.ServerTime;
            }

            RefreshCooldown(offerType);
            return true;
        }

        // Forcing refesh all cooldowns
        static void RefreshAllCooldowns()
        {
            RefreshCooldown(ShowedOfferType.Common);
            RefreshCooldown(ShowedOfferType.Content);
            RefreshCooldown(ShowedOfferType.Currency);
        }

        public static void RefreshCooldown(ShowedOfferType offerType)
        {
            var showedTimeKey = PlayFabCtrl.PlayFabId + offerType.ToString();
            // Server time is stored, which is the same clock the check above compares against.
            long time = MathHelper.ToJavaScriptMilliseconds(PlayFabCtrl.ServerTime);
            PlayerPrefs.SetString(showedTimeKey, time.ToString());
            // Writes PlayerPrefs to disk immediately.
            PlayerPrefs.Save();
        }

        // Setted in remote settings
        static TimeSpan GetPopupCooldown(ShowedOfferType offerType)
        {
            switch (offerType)
            {
                case ShowedOfferType.Common:
                    return PlayFabOffersCtrl.OffersCooldowns.CommonCooldown;
                case ShowedOfferType.Content:
                    return PlayFabOffersCtrl.OffersCooldowns.ContentCooldown;
                case ShowedOfferType.Currency:
                    return PlayFabOffersCtrl.OffersCooldowns.CurrencyCooldown;
                default: break;
            }
            // A zero span makes such a type due as soon as server time moves past the last show.
            return new TimeSpan();
        }

        // Returns true if exisit minimum one offer of concrete type
        static bool OffersForPopupExists(ShowedOfferType offerType)
        {
            // Common counts only offers accepted by NeedShowCommonOfferPopup. Content and currency
            // use the helper's type tests.
            switch (offerType)
            {
                case ShowedOfferType.Common:
                    {
                        foreach (var offer in PlayFabOffersCtrl.Offers)
                        {
                            if (OffersConfigureHelper.NeedShowCommonOfferPopup(offer.Value))
                            {
                                return true;
                            }
                        }
                        break;
                    }
                case ShowedOfferType.Content:
                    {
                        foreach (var offer in PlayFabOffersCtrl.Offers)
                        {
                            if (OffersConfigureHelper.IsContentOffer(offer.Value))
                            {
                                return true;
                            }
                        }
                        break;
                    }
                case ShowedOfferType.Currency:
                    {
                        foreach (var offer in PlayFabOffersCtrl.Offers)
                        {
                            if (OffersConfigureHelper.IsCurrencyOffer(offer.Value))
                            {
                                return true;
                            }
                        }
                        break;
                    }
                default: break;
            }

            return false;
        }
    }
}
