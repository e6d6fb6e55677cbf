/*
 * Keeps a scrollable list of offer entries in step with the PlayFabOffersCtrl.Offers dictionary.
 * Refresh walks that dictionary: it removes entries for offers the helper rejects, updates
 * counters on entries that already exist, and instantiates entries for new ids. It then destroys
 * any entry whose id was not seen on that pass. Refresh runs from Show, from ScrollToOffer, and
 * from the controller's refresh event when the panel is active or a refresh was requested through
 * PrepareToUpdateData. While the panel is active, Update drops expired entries every frame, and
 * the static instance behind Showed lives from Awake to OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using LayoutRebuilder = UnityEngine.UI.LayoutRebuilder;

// panel with all offers. new offers from playfab
namespace UI.UGUI.Offers
{
    public class OffersPanel : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy, so it tracks the most recently awakened panel.
        /// </summary>
        private static OffersPanel instance;

        /// <summary>
        /// Uses activeSelf, so it reports the panel's own active flag even when a parent object is
        /// inactive.
        /// </summary>
        public static bool Showed => instance != null && instance.gameObject.activeSelf;
        public static Action<bool> OnWaitForBuyOfferStatusChanged;

        [SerializeField]
        private GameObject offerPrefab;

        [SerializeField]
        private GameObject offersContainer;
        [SerializeField]
        private GameObject offersScrollView;
        [SerializeField]
        private Text noOffersText;
        [SerializeField]
        private Text titleText;
        [SerializeField]
        private GameObject topLine;

        /// <summary>
        /// Static and shared by every panel. PrepareToUpdateData sets it and Refresh clears it at
        /// the end, which lets OnOffersDataRefresh rebuild a panel that is currently inactive.
        /// </summary>
        private static bool needRefresh;
        /// <summary>
        /// Holds at most one entry per offer id, because Refresh only creates an entry when no
        /// entry with that id exists.
        /// </summary>
        private List<OfferUIHandler> showedOffers = new List<OfferUIHandler>();

        public static void PrepareToUpdateData()
        {
            needRefresh = true;
        }

        public void Show()
        {
            offersScrollView.SetActive(true);
            Refresh();
        }

        /// <summary>
        /// Notifies the controller only when at least one entry is on screen.
        /// </summary>
        public void ShowedOffers()
        {
            if (showedOffers.Count > 0)
            {
                PlayFabOffersCtrl.ShowedAllOffers();
            }
        }

        /// <summary>
        /// Entries stay alive while hidden, and the next Show reconciles them through Refresh.
        /// </summary>
        public void Hide()
        {
            offersScrollView.SetActive(false);
            noOffersText.enabled = false;
            topLine.SetActive(false);
            titleText.enabled = false;

        }

        private void Refresh()
        {
            // Ids kept on this pass. The sweep below destroys every entry whose id is missing
            // here, which covers offers that left the dictionary.
            var relevantOffers = new List<string>();

            titleText.text = OffersConfigureHelper.GetTitleDescription(ShowedOfferType.Common);
            foreach (var offer in PlayFabOffersCtrl.Offers)
            {
                // A rejected offer loses its entry right away and its id stays out of
                // relevantOffers.
                if (!OffersConfigureHelper.NeedShowOffer(offer.Value))
                {
                    TryRemoveOffer(offer.Key);
                    continue;
                }

                relevantOffers.Add(offer.Key);
                OfferUIHandler selectedOffer = showedOffers.FirstOrDefault(oneShowedOffer => oneShowedOffer.OfferId == offer.Key);
                if (selectedOffer != null) 
                {
                    OffersConfigureHelper.UpdateOfferCounters(offer.Value, selectedOffer);
                    continue;
                }

                OfferUIHandler newCreatedOffer = OffersConfigureHelper.CreateSlotsForOffer(offer.Value, offersContainer, offerPrefab);
                // Unity's object truth test, so a null or destroyed result is skipped. That offer
                // gets no entry until a later Refresh succeeds.
                if(newCreatedOffer)
                {
                    OfferUIInfo offerInfoUI = OffersConfigureHelper.GetOfferUIInfoFromOfferJson(offer.Value);
                    newCreatedOffer.ConfigureOfferUI(offerInfoUI);
                    showedOffers.Add(newCreatedOffer);
                    // Lets an entry destroyed outside this panel drop out of showedOffers through
                    // its id.
                    newCreatedOffer.OnDestroyUiOfferHandler += OnDestroyUiOfferHandler;
                }
            }

            // ClearOffer removes from the list, so i-- re-reads the slot the next entry slid into.
            // For example, with [A,B,C] and relevant ids {A,C}, B is removed at i=1, i returns to
            // 0 and then 1, and C is checked.
            for (int i = 0; i < showedOffers.Count; i++)
            {
                if (relevantOffers.Contains(showedOffers[i].OfferId)) 
                    continue;

                ClearOffer(showedOffers[i]);
                i--;
            }

            offersContainer.SortChilds();
            // The empty-state text, title and line are only updated while the shop's offers
            // category is selected. Otherwise they keep the state Hide gave them.
            if (ShopPanel.OffersCategorySelected) 
            {
                noOffersText.enabled = showedOffers.Count <= 0;
                titleText.enabled = showedOffers.Count > 0;
                topLine.SetActive(showedOffers.Count > 0);
            }
            // Forces layout now so that entry rects and positions are current for callers such as
            // ScrollToOffer, which reads widths right after Refresh.
            LayoutRebuilder.ForceRebuildLayoutImmediate(offersContainer.GetComponent<RectTransform>());
            needRefresh = false;
        }

        private void OnDestroyUiOfferHandler(OfferUIHandler offerUiHandler)
        {
            TryRemoveOffer(offerUiHandler.OfferId);
        }

        private void TryRemoveOffer(string offerId)
        {
            OfferUIHandler offerUiHandler = showedOffers.FirstOrDefault(offer => offer.OfferId == offerId);
            ClearOffer(offerUiHandler);
        }

        /// <summary>
        /// Accepts null, because TryRemoveOffer passes a FirstOrDefault result. The list removal is
        /// immediate, while Unity destroys the object at the end of the frame.
        /// </summary>
        private void ClearOffer(OfferUIHandler offerUiHandler)
        {
            if (offerUiHandler != null)
            {
                Destroy(offerUiHandler.gameObject);
                showedOffers.Remove(offerUiHandler);
            }
        }

        private void Awake()
        {
            instance = this;
            // Subscribed in Awake rather than OnEnable so the panel hears refreshes while
            // inactive. OnOffersDataRefresh then decides whether to act.
            PlayFabOffersCtrl.OnRefreshOffers += OnOffersDataRefresh;
        }

        private void OnDestroy()
        {
            PlayFabOffersCtrl.OnRefreshOffers -= OnOffersDataRefresh;
            instance = null;
        }

        private void Update()
        {
            if(gameObject == null || !gameObject.activeSelf)
            {
                return;
            }

            // Same i-- pattern as the Refresh sweep, because ClearOffer shrinks the list.
            for (int i = 0; i < showedOffers.Count; i++)
            {
                if (showedOffers[i].IsOfferExpired())
                {
                    ClearOffer(showedOffers[i]);
                    i--;
                }
            }
        }

        private void OnOffersDataRefresh()
        {
            // Rebuilds when visible, or when PrepareToUpdateData asked for a rebuild while hidden.
            if (gameObject.activeSelf || needRefresh) 
            { 
                Refresh();
            }
        }

        /// <summary>
        /// Refreshes first so the target entry exists and layout is current. The scroll offset is
        /// the sum of widths of entries placed left of the target, plus half the target's width,
        /// divided by the content width. For example, with three entries 300 wide, content 900, and
        /// the third entry as target, (600+150)/900 gives about 0.83.
        /// </summary>
        public void ScrollToOffer(string offerId)
        {
            Refresh();
            var scrollOffset = 0f;
            var requiredOffer = showedOffers.FirstOrDefault(offer => offer.OfferId == offerId);
            // An unknown or rejected offer id leaves the scroll position unchanged.
            if (requiredOffer == null) 
            { 
                return;
            }

            var requiredOfferRect = requiredOffer.gameObject.GetComponent<RectTransform>();
            foreach (Transform offerTransform in offersContainer.transform)
            {
                if (offersContainer.transform == offerTransform) 
                { 
                    continue;
                }

                var offer = offerTransform.gameObject.GetComponent<OfferUIHandler>();
                if (offer == null) 
                { 
                    continue;
                }

                var offerRect = offer.GetComponent<RectTransform>();
                if (offerRect == null) 
                { 
                    continue;
                }

                // The target itself never passes this test, since its x is not less than its own,
                // so only its half width is added below.
                if (offerRect.anchoredPosition.x < requiredOfferRect.anchoredPosition.x)
                {
                    scrollOffset += offerRect.rect.width;
                }
            }

            scrollOffset += requiredOfferRect.rect.width * 0.5f;
            var contentLength = offersContainer.GetComponent<RectTransform>().rect.width;
            // Clamped to the 0..1 range that horizontalNormalizedPosition expects.
            var scrollNormalPosition = Mathf.Clamp01(scrollOffset / contentLength);
            offersScrollView.GetComponent<ScrollRect>().horizontalNormalizedPosition = scrollNormalPosition;
        }
    }
}
