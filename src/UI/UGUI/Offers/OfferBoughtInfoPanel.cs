using UnityEngine;
using PlayFab;
using UnityEngine.UI;
using PlayFab.ClientModels;
using Core;
using Network.Purchases.PurchaseManagers;

namespace UI.UGUI.Offers
{
    /// <summary>
    /// Single-scene panel reached through the static methods; they do nothing while no instance is
    /// alive.
    /// </summary>
    public class OfferBoughtInfoPanel : MonoBehaviour
    {
        private static OfferBoughtInfoPanel instance;

        [SerializeField]
        private GameObject offerPrefab;

        [SerializeField]
        private GameObject offerInfoContainer;

        [SerializeField]
        private GameObject content;

        public static void ShowOfferInfo(OfferUIInfo offerUiInfo)
        {
            if(instance == null)
                return;

            // Old contents are removed first so only one offer or item is ever shown.
            instance.offerInfoContainer.DestroyAllChilds();
            instance.content.SetActive(true);
            var offerView = OffersConfigureHelper.CreateSlotsForOffer(
                offerUiInfo,
                instance.offerInfoContainer,
                instance.offerPrefab);
            if (offerView != null)
            {
                offerView.ConfigureOfferUI(offerUiInfo);
                offerView.ConfigureForInfoPreview(instance.ClosePanel);
            }
            else
            {
                // The panel is hidden again when no view could be built, here when the offer has
                // no items.
                instance.content.SetActive(false);
                Core.Debug.LogError("cant create visual for: " + offerUiInfo.Id);
            }
        }

        public static void ShowBoughtItemInfo(string itemId)
        {
            if (instance == null)
                return;

            instance.offerInfoContainer.DestroyAllChilds();
            instance.content.SetActive(true);
            var itemView = OffersConfigureHelper.CreateSlotForItem(
                itemId,
                instance.offerInfoContainer,
                instance.offerPrefab);
            if(itemView)
                itemView.ConfigureForInfoPreview(instance.ClosePanel);
        }

        private void ClosePanel(Button button)
        {
            content.SetActive(false);
        }

        protected void Awake()
        {
            // The instance is set before the purchase coroutine starts so a finished purchase can
            // already show its result.
            instance = this;
            content.SetActive(false);
            OffersPurchaseManager.StartPurchaseCoroutine(OnBuyOffer);
        }

        protected void OnDestroy()
        {
            // Clearing the reference makes later static calls return early instead of touching a
            // destroyed panel.
            instance = null;
            OffersPurchaseManager.StopPurchaseCoroutine();
        }

        /// <summary>
        /// Only successful purchases open the panel; failures are ignored here.
        /// </summary>
        protected void OnBuyOffer(bool result, OfferUIInfo offer, PlayFabError error)
        {
            if (result)
            {
                ShowOfferInfo(offer);
            }
        }
    }
}
