/*
 * Runs the lobby carousel of offer banners. Each refresh of the backend offers clears the old
 * banners and collects the offers that should show a banner, currency offers first and then
 * content offers. It instantiates one banner per offer into the scroll snap and rebuilds the
 * pagination dots. LateUpdate advances to the next page after a delay, and a drag or an open
 * offers popup restarts that wait.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using PlayFab.Json;
using System;
using UI.UGUI.Offers;
using UnityEngine.UI.Extensions;

namespace UI.UGUI.Offers
{
    public class OfferLobbyBannerHolder : MonoBehaviour
    {
        [SerializeField]
        private GameObject panel;

        [SerializeField]
        private GameObject bannersContainer;

        [SerializeField]
        private GameObject paginationsContainer;

        [SerializeField]
        private GameObject bannePrefab;

        [SerializeField]
        private GameObject paginationPrefab;

        [SerializeField]
        private HorizontalScrollSnap scrollSnap;

        /// <summary>
        /// Seconds a page stays up before the carousel moves on automatically.
        /// </summary>
        [SerializeField]
        private float bannerChangeDelay = 5;

        /// <summary>
        /// Time accumulated toward bannerChangeDelay; it is reset on each page change, on any drag
        /// state change and while the popup is open.
        /// </summary>
        private float currentTimer;

        private List<OfferBannerHandler> showedBannerHandlers = new List<OfferBannerHandler>();

        // Use this for initialization
        void Start()
        {
            PlayFabOffersCtrl.OnRefreshOffers += OnRefreshOffers;
            ScrollSnapBase.OnDragStateChange += OnDragStateChange;
            scrollSnap.OnSelectionPageChangedEvent.AddListener(OnPageChange);
            // Builds the banners once right away instead of waiting for the first refresh event.
            OnRefreshOffers();
        }

        private void OnDragStateChange(bool draggedNow)
        {
            // Both the start and the end of a drag restart the countdown, so the carousel doesn't
            // jump right after the user lets go.
            currentTimer = 0;
        }

        private void OnPageChange(int page)
        {
        }

        void OnDestroy()
        {
            PlayFabOffersCtrl.OnRefreshOffers -= OnRefreshOffers;
            ScrollSnapBase.OnDragStateChange -= OnDragStateChange;
            scrollSnap.OnSelectionPageChangedEvent.RemoveListener(OnPageChange);
        }

        private void LateUpdate()
        {
            // With one banner or none there is nothing to rotate.
            if (showedBannerHandlers.Count <= 1)
                return;

            var showingPopup = WindowManager.GetWindow<OffersPopupPanel>().IsOpened;
            if (showingPopup)
            {
                currentTimer = 0;
                return;
            }

            currentTimer += Time.deltaTime;
            if (currentTimer > bannerChangeDelay)
            {
                currentTimer = 0;
                ShowNextBanner();
            }
        }

        private void ShowNextBanner()
        {
            var currentPage = scrollSnap.CurrentPage;
            // Wraps around. Example: with 3 banners on page 2, (2 + 1) % 3 gives page 0.
            var nextPage = (currentPage + 1) % showedBannerHandlers.Count;
            scrollSnap.ChangePage(nextPage);
        }

        void OnRefreshOffers()
        {
            ClearOldBanners();
            panel.SetActiveSafe(true);
            // Two lists let every currency banner come before every content banner, whatever the
            // dictionary order.
            List<JsonObject> shownCurrencyOffers = new List<JsonObject>();
            List<JsonObject> shownContentOffers = new List<JsonObject>();

            foreach (var offerPair in PlayFabOffersCtrl.Offers)
            {
                if (!offerPair.Value.NeedShowBanner())
                    continue;

                // Offers that pass NeedShowBanner but are neither content nor currency are left
                // out of both lists and get no banner.
                if (offerPair.Value.IsContentOffer())
                {
                    shownContentOffers.Add(offerPair.Value);
                    continue;
                }

                if (offerPair.Value.IsCurrencyOffer())
                {
                    shownCurrencyOffers.Add(offerPair.Value);
                }
            }

            if (shownCurrencyOffers.Count > 0)
            {
                foreach (var offer in shownCurrencyOffers)
                {
                    AddOfferBanner(offer);
                }
            }

            if (shownContentOffers.Count > 0)
            {
                foreach (var offer in shownContentOffers)
                {
                    AddOfferBanner(offer);
                }
            }

            // The panel was activated up front; it is hidden again when no offer produced a
            // banner.
            if (showedBannerHandlers.Count <= 0)
            {
                panel.SetActiveSafe(false);
                return;
            }

            UpdatePaginations();
            scrollSnap.UpdateLayout();
        }

        private void ClearOldBanners()
        {
            GameObject[] bannersToRemove;
            // The scroll snap hands back the detached pages, and they are destroyed here.
            scrollSnap.RemoveAllChildren(out bannersToRemove);
            foreach (var banner in bannersToRemove)
            {
                Destroy(banner);
            }

            showedBannerHandlers.Clear();
        }

        private void AddOfferBanner(JsonObject offer)
        {
            if (offer == null)
                return;

            var bannerGO = Instantiate(bannePrefab);
            var handler = bannerGO.GetComponent<OfferBannerHandler>();
            handler?.SetOffer(offer);
            // The handler is added even if the prefab lacks one, so the count used for paging and
            // pagination still matches the pages added.
            showedBannerHandlers.Add(handler);
            scrollSnap.AddChild(bannerGO);
        }

        private void UpdatePaginations()
        {
            var oldPaginations = paginationsContainer.GetChildList();
            foreach (var pagination in oldPaginations)
            {
                // Destroy takes effect later, so the dot is first detached to keep it out of the
                // container's layout and child list this frame.
                pagination.transform.parent = null;
                Destroy(pagination.gameObject);
            }

            for (int i = 0; i < showedBannerHandlers.Count; i++)
            {
                UIHelper.AddChild(paginationsContainer, paginationPrefab);
            }

            // Pagination dots are shown only when there is more than one page.
            paginationsContainer.SetActive(showedBannerHandlers.Count > 1);
        }

        JsonObject GetBestCurrencyOfferForVisual(List<JsonObject> offers)
        {
            // Falls back to the first offer when none has at least two items. An empty list makes
            // offers[0] throw.
            JsonObject bestContentOffer = offers[0];
            foreach (var offer in offers)
            {
                var items = offer.ArrGet<string[]>("items");
                if (items?.Length >= 2)
                    return offer;
            }
            return bestContentOffer;
        }

        JsonObject GetBestContentOfferForVisual(List<JsonObject> offers)
        {
            // Returns the first offer with an item id starting with "Character-", otherwise the
            // first offer. Every offer needs a non-null items array for the inner loop.
            var defaultOffer = offers[0];
            foreach (var offer in offers)
            {
                var items = offer.ArrGet<string[]>("items");
                foreach (var item in items)
                {
                    if (item.StartsWith("Character-"))
                        return offer;
                }
            }

            return defaultOffer;
        }
    }
}
