/*
 * Popup window that shows one offer set at a time from the OffersPopupCtrl queue. ShowWindow opens
 * the panel and pulls the next set. Each set's type is remembered so that its cooldown restarts
 * when the player moves on or closes the window. Empty sets are skipped by recursion, and when the
 * queue runs out the window hides, notifies onWindowClose and unlocks the configuration. Offer
 * refreshes drop entries whose offers are gone and advance when none remain, and Update closes the
 * window as soon as an entry expires.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using PlayFab.Json;
using System;

namespace UI.UGUI.Offers
{
    // popup with random offer
    public class OffersPopupPanel : MonoBehaviour, IManageableWindow
    {
        /// <summary>
        /// Static, set by the first ShowWindow and never reset here.
        /// </summary>
        public static bool FirstPopupShowed { get; private set; } = false;
        public bool IsOpened { get; private set; } = false;

        [SerializeField]
        private GameObject offerPrefab;

        [SerializeField]
        private GameObject offersContainer;
        [SerializeField]
        private GameObject panel;
        [SerializeField]
        private Text titleText;

        [Header("Manageable Window settings")]
        [SerializeField] protected string windowId;
        [SerializeField] protected WindowShowMoment showMoment;
        [SerializeField] protected int windowPriority;
        [SerializeField] protected int maxWindowsStackSizeToShow;

        protected Action<IManageableWindow> onWindowClose;

        private List<OfferUIHandler> showedOffers = new List<OfferUIHandler>();
        /// <summary>
        /// Type of the set currently on screen. It is nulled after stamping, so each set refreshes
        /// its cooldown once.
        /// </summary>
        private ShowedOfferType? lastShowedOfferType;

        public void ShowWindow()
        {
            FirstPopupShowed = true;
            IsOpened = true;
            panel.SetActive(true);

            ShowNextAvailableOffers();
        }

        // Show next offers set, if exisit
        public void ShowNextAvailableOffers()
        {
            // Stamps the previous set's type before the next set is dequeued.
            TryRefreshCooldown();

            if (!OffersPopupCtrl.CanShowNextOffers)
            {
                HideWindow();
                return;
            }

            // Read before GetNextOffersSet, because that call dequeues.
            lastShowedOfferType = OffersPopupCtrl.NextOffersType;
            List<JsonObject> nextAvailableOffers = OffersPopupCtrl.GetNextOffersSet();
            if (nextAvailableOffers == null || nextAvailableOffers.Count <= 0)
            {
                // Each call dequeues one type, so the recursion depth is bounded by the queue
                // length. The recursive call's TryRefreshCooldown also stamps the skipped type.
                ShowNextAvailableOffers();
                return;
            }

            SubmitShowedCommons(nextAvailableOffers);
            ConfigureUI(nextAvailableOffers);
        }

        public void HideWindow()
        {
            // The window manager is notified before the cooldown stamp and the unlock.
            IsOpened = false;
            ClearOffers();
            panel.SetActive(false);
            onWindowClose?.Invoke(this);
            
            TryRefreshCooldown();
            OffersPopupCtrl.UnlockConfiguration();
        }

        private void ConfigureUI(List<JsonObject> offers)
        {
            ClearOffers();
            // A null set still clears the previous entries.
            if (offers == null) { return; }
            foreach (var offer in offers) 
            {
                OfferUIHandler newCreatedOffer = OffersConfigureHelper.CreateSlotsForOffer(offer, offersContainer, offerPrefab);
                if (newCreatedOffer)
                {
                    OfferUIInfo offerInfoUI = OffersConfigureHelper.GetOfferUIInfoFromOfferJson(offer);
                    newCreatedOffer.ConfigureOfferUI(offerInfoUI);
                    showedOffers.Add(newCreatedOffer);
                    newCreatedOffer.SetCustomScale(new Vector3(0.95f, 0.95f, 0.95f));
                }
            }
            titleText.text = OffersConfigureHelper.GetTitleDescription(lastShowedOfferType ?? ShowedOfferType.Unknown);

            // If no entry could be created, this moves straight on to the next set.
            RefreshShowedOffers();
           
            LayoutRebuilder.ForceRebuildLayoutImmediate(offersContainer.GetComponent<RectTransform>());
        }
      
        // Refreshes cooldown for last showed offers type
        private void TryRefreshCooldown()
        {
            if (lastShowedOfferType != null)
            {
                OffersPopupCtrl.RefreshCooldown((ShowedOfferType)lastShowedOfferType);
                lastShowedOfferType = null;
            }
        }

        private void ClearOffers()
        {
            // Destroys every child of the container, including any object not tracked in
            // showedOffers.
            offersContainer.DestroyAllChilds();
            showedOffers.Clear();
        }

        // Check for offer expired every frame: hide popup when an offer expires
        private void Update()
        {
            // Returns right after HideWindow, because HideWindow clears showedOffers and
            // continuing the foreach would throw on the modified list.
            foreach (var offer in showedOffers)
            {
                if (offer.IsOfferExpired())
                {
                    HideWindow();
                    return;
                }
            }
        }

        // remove changed offers data, if exist, and show next offers set
        private void OnRefreshOffers()
        {
            // Refreshes are ignored while closed, since the subscription stays active from Awake
            // to OnDestroy.
            if (!IsOpened) { return; }

            // Collected first and removed afterwards, because removing inside the foreach would
            // throw.
            var offersToRemove = new List<OfferUIHandler>();
            foreach (var offer in showedOffers)
            {
                if (!PlayFabOffersCtrl.ContainsOfferWithId(offer.OfferId))
                {
                    offersToRemove.Add(offer);
                }
            }

            foreach (var offerUiHandler in offersToRemove)
            {
                showedOffers.Remove(offerUiHandler);
                Destroy(offerUiHandler.gameObject);
            }

            RefreshShowedOffers();
        }

        // show next offers set, if no offers showed
        private void RefreshShowedOffers()
        {
            if (showedOffers.Count <= 0)
            {
                ShowNextAvailableOffers();
            }
        }

        // submits showed common offers for not recall it in next popups
        private void SubmitShowedCommons(List<JsonObject> offers)
        {
            // Only common sets are submitted. Offers without an "id" are left out.
            if(lastShowedOfferType != null && (ShowedOfferType)lastShowedOfferType == ShowedOfferType.Common)
            {
                var submittedOffers = new List<string>();
                foreach (var offer in offers)
                {
                    string offerId = OffersParseHelper.ArrGet<string>(offer, "id");
                    if (offerId == null) { continue; }
                    submittedOffers.Add(offerId);
                }

                PlayFabOffersCtrl.ShowedPopupCommonOffers(submittedOffers);
            }
        }

        #region ManageableWindowImplementation
        public string WindowId => windowId;
        public WindowShowMoment ShowMoment => showMoment;
        public int WindowPriority => windowPriority;
        public int MaxWindowsStackSizeToShow => maxWindowsStackSizeToShow;
        public Action<IManageableWindow> OnWindowClose { get => onWindowClose; set => onWindowClose = value; }

        public WindowShowState ShowState
        {
            get
            {
                // Uses the non-storing cooldown check, so reading this property has no side
                // effects.
                if (OffersPopupCtrl.Configured && OffersPopupCtrl.CanShowAnyOfferInPopupByCooldown())
                {
                    return WindowShowState.ShouldBeShown;
                }
                return WindowShowState.ShouldBeNotShown;
            }
        }
        #endregion

        #region UnityMethods
        private void Awake()
        {
            PlayFabOffersCtrl.OnRefreshOffers += OnRefreshOffers;
        }

        private void OnDestroy()
        {
            PlayFabOffersCtrl.OnRefreshOffers -= OnRefreshOffers;
        }
        #endregion
    }
}
