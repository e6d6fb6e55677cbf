/*
 * Coupon redemption panel that switches between input, loading, cards and error blocks with
 * SetBlocksState. SendCoupon picks a catalog from an optional two-character suffix and sends the
 * code. On success it lays out one card per non-bundle granted item and refreshes user data; on
 * failure it shows a localized or server message. Automatic currency updates are paused while the
 * panel is enabled.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using PlayFab;
using PlayFab.ClientModels;

using SolleTia.BackEnd;


namespace UI.UGUI
{

    public class RedeemPanel : MonoBehaviour
	{
        [SerializeField]
        private GameObject backButton;

        [SerializeField]
        [Header("Promo Code block")]
        private GameObject inputBlock;
        [SerializeField]
        private GameObject cardsBlock;
        [SerializeField]
        private GameObject loadingProgressBlock;
        [SerializeField]
        private Text couponeCodeLabel;
        [SerializeField]
        private InputField couponeInput;

        [Header("Cards block")]
        [SerializeField]
        private GameObject cardPrefab;
        [SerializeField]
        private GameObject cardsGrid;
        [SerializeField]
        private AudioClip showCardsSound;

        [Header("Error block")]
        [SerializeField]
        private GameObject errorsBlock;
        [SerializeField]
        private Text errorDescriptionLabel;

        protected List<CardUIHandler> _cards = new List<CardUIHandler>();
        private bool cardIsFilled = false;
        private Dictionary<string, string> errorsTranslations;

        private void Awake()
        {
            // Maps error enum names to localization keys; any unlisted error falls back to the
            // server's own message.
            errorsTranslations = new Dictionary<string, string>()
            {
                { "CouponCodeNotFound", "coupon_code_not_found" },
                { "CouponAlreadyRedeemed", "coupon_already_redeemed" },
            };
        }

		public void OnEnable()
		{
			couponeCodeLabel.text = "Code";
			// Each enable resets the panel to the input state and clears the filled flag, so
			// earlier cards do not count toward closing.
			SetBlocksState(inputBlockState: true, cardsBlockState: false, loadingProgressBlockState: false, errorBlockState: false, backState: true);
			cardIsFilled = false;
			// Turned off here and back on in OnDisable; the two must stay paired.
			CurrencyDisplay.This.automaticUpdate = false;
			CurrencyDisplay.This.UpdateCurrency(false);
		}

		protected void OnDisable()
		{
			CurrencyDisplay.This.automaticUpdate = true;
		}

		public void OnBack()
		{
			WindowManager.PopCurrentPanel();
		}

		public void OnBackgroundPressed()
		{
			if (CardsAreFilledAndOpened())
			{
				WindowManager.PopCurrentPanel();
			}
		}

		/// <summary>
		/// True once cards are filled and either all or at least 3 are face up. Example: 5 cards
		/// with 3 on Front gives true; 2 cards with both on Front also gives true.
		/// </summary>
		private bool CardsAreFilledAndOpened()
		{
			if (!cardIsFilled)
				return false;
			int openedCardsCount = 0;
			foreach (var card in _cards)
			{
				if (card.GetState() == CardUIHandler.State.Front)
				{
					openedCardsCount += 1;
				}
			}
			return openedCardsCount >= _cards.Count || openedCardsCount >= 3;
		}

		private void SetBlocksState(bool inputBlockState, bool cardsBlockState, bool loadingProgressBlockState, bool errorBlockState, bool backState = true)
		{
			inputBlock.SetActive(inputBlockState);
			cardsBlock.SetActive(cardsBlockState);
			loadingProgressBlock.SetActive(loadingProgressBlockState);
			errorsBlock.SetActive(errorBlockState);
            backButton.SetActive(backState);
        }

		public void SendCoupon()
		{
			SetBlocksState(inputBlockState: false, cardsBlockState: false, loadingProgressBlockState: true, errorBlockState: false, backState: false);
			// The code is read from the input field, the text the user typed.
			string couponCode = couponeInput.text;
            string codeCatalog = "chests";
            // If the second-to-last character is '#', the last character is looked up as a catalog
            // key. Example: "ABC#x" with "x" in the dictionary sends "ABC" to that catalog; with
            // no match, the whole string goes to "chests".
            if (couponCode.Length > 1 && couponCode[couponCode.Length - 2].Equals('#'))
            {
                if (PlayFabCatalogsCtrl.CatalogsDictionary.ContainsKey(couponCode[couponCode.Length - 1].ToString()))
                {
                    codeCatalog = PlayFabCatalogsCtrl.CatalogsDictionary[couponCode[couponCode.Length - 1].ToString()];
                    couponCode = couponCode.Substring(0, couponCode.Length - 2);
                }
            }
            PlayFabRedeemCtrl.RedeemCoupon(couponCode, codeCatalog, LogSuccess, LogFailure);
        }

        protected void LogSuccess(RedeemCouponResult couponResult)
        {
            couponeInput.text = string.Empty;
			SetBlocksState(inputBlockState: false, cardsBlockState: true, loadingProgressBlockState: false, errorBlockState: false, backState: true);
			// Drops items with non-empty BundleContents so only the items they contain become
			// cards, and clears the input for the next code.
			FillAndShowCards(couponResult.GrantedItems.Where(e => e.BundleContents == null || e.BundleContents.Count == 0).ToList());
			PlayFabUserInfoCtrl.UpdateUserInfo(null, true, true);
			PlayFabInventoryCtrl.UpdateInventory();
        }

		protected void LogFailure(PlayFabError error)
		{
			SetBlocksState(inputBlockState: false, cardsBlockState: false, loadingProgressBlockState: false, errorBlockState: true, backState: true);
            // The enum name of the error is the lookup key into errorsTranslations.
            var errorsString = error.Error.ToString();
			errorDescriptionLabel.text = errorsTranslations.ContainsKey(errorsString) ? 
                Localization.Get(errorsTranslations[errorsString]) : error.ErrorMessage;
		}

		public void FillAndShowCards(List<ItemInstance> items)
		{
			_cards.Clear();
			// Builds the cards before filling them, so card i shows item i in the filtered order.
			CreateCards(items.Count);
            cardIsFilled = true;
			int cardIndex = 0;
			foreach (var item in items)
			{
                _cards[cardIndex].FillCard(item, CardUIHandler.CardBackType.DefaultCard);
				cardIndex++;
			}
            UIHelper.PlayAudioClip(showCardsSound);
        }

		protected void CreateCards(int cardsCount)
        {
			// Destroys earlier cards first so repeated redemptions do not stack cards in the grid.
			cardsGrid.DestroyAllChilds();
			for (int i = 0; i < cardsCount; i++)
            {
				GameObject newCard = UIHelper.AddChild(cardsGrid, cardPrefab);
                _cards.Add(newCard.GetComponent<CardUIHandler>());
            }
        }
	}
}
