/*
 * Drives a single offer banner. SetOffer turns the offer JSON into an OfferUIInfo, stores it and
 * fills in the price texts, the bonus percentage and the first item's graphic. Awake and the
 * purchase module's initialization callback rebuild the banner from the stored info. A click opens
 * the offers popup for the stored offer id. OnDestroy unsubscribes and releases any character
 * render texture.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Core;
using Network.Purchases;
using PlayFab.ClientModels;
using PlayFab.Json;
using SolleTia.BackEnd.Inventory;
using System.Linq;
using SolleTia.BackEnd;

namespace UI.UGUI.Offers
{
    public class OfferBannerHandler : MonoBehaviour
    {
        [SerializeField]
        private BannerContentInfo[] bannersContentInfo;

        [SerializeField]
        private Text oldPrice;

        [SerializeField]
        private Text currentPrice;

        [SerializeField]
        private Text bonusValue;

        [SerializeField]
        private GameObject graphicHolder;

        [SerializeField]
        private GameObject characterRenderTextureHolder;

        private CharacterRenderTextureCreator characterRenderTextureCreator;

        private OfferUIInfo savedOfferUIInfo;

        public void SetOffer(JsonObject offerJson)
        {
            savedOfferUIInfo = OffersConfigureHelper.GetOfferUIInfoFromOfferJson(offerJson);
            ConfigureBanner(savedOfferUIInfo);
        }

        public void OnClickBanner()
        {
            OffersPopupCtrl.ShowPopupFromBanner(savedOfferUIInfo.Id);
        }

        private void ConfigureBanner(OfferUIInfo offerUIInfo)
        {
            currentPrice.text = offerUIInfo.GetFormatedPrice();
            // The old price counts as present only when it differs from zero by more than a small
            // tolerance, and the bonus label follows that result.
            oldPrice.enabled = Math.Abs(offerUIInfo.OldPrice) > 1e-05f;
            bonusValue.enabled = oldPrice.enabled;

            if (oldPrice.enabled)
            {
                oldPrice.text = offerUIInfo.GetFormattedOldPrice();
                bonusValue.text = OffersConfigureHelper.GetBonusValue(offerUIInfo).ToString();
            }

            // Only the first item is shown, so Items must hold at least one entry.
            ShowContent(offerUIInfo.Items[0]);
        }

        /// <summary>
        /// Each item string is split on ':'. A first part starting with '#' means a currency with
        /// an integer amount, "fake" means an unlockable item, and anything else is read as a
        /// catalog name and an item id. Strings with fewer than two parts show nothing, and a
        /// non-numeric currency amount makes Int32.Parse throw.
        /// </summary>
        private void ShowContent(string itemParts)
        {
            var parts = itemParts.Split(':');
            if (parts.Length >= 2)
            {
                if (parts[0].StartsWith("#"))
                {
                    // Replace strips every '#', not only the leading one.
                    parts[0] = parts[0].Replace("#", string.Empty);
                    var currency = UIFactory.CreateCurrencyVisual(parts[0], Int32.Parse(parts[1]), graphicHolder);
                    currency.transform.localScale = new Vector3(0.4f, 0.4f, 1);
                }
                else if (parts[0] == "fake")
                {
                    UIFactory.CreateUnlockableItem(
                        parts[1],
                        graphicHolder);
                }
                else
                {
                    var item = PlayFabCatalogsCtrl.GetCatalogItem(parts[0], parts[1]);
                    // An item missing from the catalog leaves the banner without a graphic.
                    if (item == null)
                        return;

                    // Characters go into the separate render texture holder, and everything else
                    // goes into the regular graphic holder.
                    var targetParent = item.IsCharacter() ? characterRenderTextureHolder : graphicHolder;
                    var visual = UIFactory.CreateItem(item, targetParent, UIFactory.GraphicType.Offers);
                    if (item.IsGun())
                    {
                        var weaponUI = visual.GetComponentInChildren<WeaponUIHandler>();
                        weaponUI?.ConfigureForExternalPreview();
                        visual.transform.localScale = new Vector3(1, 1, 1);
                    }

                    // Kept so OnDestroy can release the character's render texture.
                    var assetHandler = visual.GetComponent<CharacterRenderTextureCreator>();
                    if (assetHandler != null)
                        characterRenderTextureCreator = assetHandler;
                }
            }
        }

        protected void Awake()
        {
            // Comparing with a freshly constructed OfferUIInfo detects that no offer has been
            // stored yet. In that case this returns before subscribing, so the purchase
            // initialization callback is never hooked up.
            if (new OfferUIInfo().Equals(savedOfferUIInfo))
                return;

            ConfigureBanner(savedOfferUIInfo);
            // Once the purchase module reports initialization, the banner is built again from the
            // stored info.
            PurchaseModule.OnInitializeCallback += OnInitializePurchaser;
        }

        private void OnInitializePurchaser()
        {
            if (new OfferUIInfo().Equals(savedOfferUIInfo))
                return;

            ConfigureBanner(savedOfferUIInfo);
        }

        protected void OnDestroy()
        {
            // Unsubscribing keeps the static event from calling back into this destroyed banner.
            PurchaseModule.OnInitializeCallback -= OnInitializePurchaser;

            characterRenderTextureCreator?.Release();
        }

        void ActivateBannerImage(BannerContent contentType)
        {
            // Takes the first entry whose contentType matches and enables its image if one is
            // assigned.
            var contentImage = bannersContentInfo
                    .FirstOrDefault(banner => banner.contentType == contentType);
            if (contentImage.targetImage != null)
                    contentImage.targetImage.enabled = true;
        }

        void DeactivateAllImages()
        {
            bannersContentInfo.ForEach(banner => banner.targetImage.enabled = false);
        }

        void ConfigureBannerImage(string imageName)
        {
            // All banner images are turned off first, so a name that matches no case leaves none
            // of them visible.
            DeactivateAllImages();
            switch (imageName)
            {
                case "bills":
                    ActivateBannerImage(BannerContent.Bills);
                    break;
                case "characters":
                    ActivateBannerImage(BannerContent.Characters);
                    break;
                case "chips":
                    ActivateBannerImage(BannerContent.Chips);
                    break;
                case "premium":
                    ActivateBannerImage(BannerContent.Premium);
                    break;
                case "skins":
                    ActivateBannerImage(BannerContent.Skins);
                    break;
            }
        }
    }
}
