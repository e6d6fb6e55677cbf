/*
 * Mirrors the player's money and details balances into two pairs of animated counters (main and
 * external) and shows the remaining premium time. The balances are read from PlayFabUserInfoCtrl
 * by the codes "MO" and "GD". Awake subscribes to the currency-update event and OnDestroy
 * unsubscribes. OnEnable publishes the instance through the static This and loads balances without
 * animation; later events animate unless automaticUpdate is off. Other panels use the static
 * members to toggle visibility and the buy-currency buttons, and Update refreshes the premium
 * timer every frame.
 */
using System;
using Core.Helpers;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class CurrencyDisplay : MonoBehaviour
    {
        public CurrencyCounter moneyCounter;
        public CurrencyCounter detailsCounter;
        public GameObject premiumObject;
        public Text premiumCounter;
        public Button shopCurrencyButton;
        public GameObject userInfoPanel;
        [SerializeField] private GameObject[] buyCurrenciesButtons;
        public bool automaticUpdate = true;

        /// <summary>
        /// This is set in each OnEnable and never cleared. The static members test it with Unity's
        /// object truth check, so a destroyed instance counts as absent.
        /// </summary>
        public static CurrencyDisplay This { get; private set; }

        [Header("Для панели улучшений персонажа")]
        [Space]
        public CurrencyCounter externalMoneyCounter;
        public CurrencyCounter externalDetailsCounter;
        public GameObject externalPremiumObject;
        public Text externalPremiumCounter;
        
        
        public static bool Showed
        {
            get { return This ? This.gameObject.activeSelf : false; }
            set
            {
                if (!This)
                    return;
                // Showing needs both the request and a logged-in player; the user info panel and
                // the shop button follow the same state.
                bool condition = value && PlayFabCtrl.IsLogged;
                This.gameObject.SetActive(condition);
                This.userInfoPanel.SetActive(condition);
                This.shopCurrencyButton.gameObject.SetActive(condition);
            }
        }

        public static void ActiveteBuyCurrencyButtons(bool value)
        {
            if (!This)
                return;
            
            foreach (var b in This.buyCurrenciesButtons)
            {
                b.SetActive(value);
            }
        }

        public void OnClickMoney()
        {
            // The tab is chosen in the callback, after the shop panel has been pushed.
            WindowManager.PushPanel(PanelType.ShopPanel, true, newPanel =>
            {
                newPanel.GetComponent<ShopPanel>().OnMenuClickByName("Money");
            });
        }

        public void OnClickDetails()
        {
            WindowManager.PushPanel(PanelType.ShopPanel, true, newPanel =>
            {
                newPanel.GetComponent<ShopPanel>().OnMenuClickByName("Details");
            });
        }

        public void UpdateCurrency(bool withAnimation = true)
        {
            var moneys = PlayFabUserInfoCtrl.GetCurrency("MO");

            // withAnimation is inverted into the instant flag, so false jumps each counter
            // straight to the balance.
            moneyCounter.SetValue(moneys, !withAnimation);
            externalMoneyCounter.SetValue(moneys, !withAnimation);

            detailsCounter.SetValue(PlayFabUserInfoCtrl.GetCurrency("GD"), !withAnimation);
            externalDetailsCounter.SetValue(PlayFabUserInfoCtrl.GetCurrency("GD"), !withAnimation);
        }

        public void AddDetails(int value, bool withAnimation = true)
        {
            // Adds to the counter's target, not its shown value, so quick calls stack: with target
            // 100, two +5 calls mid-animation end at 110.
            SetDetails(detailsCounter.target + value, withAnimation);
        }

        public void SetDetails(int value, bool withAnimation = true)
        {
            detailsCounter.SetValue(value, !withAnimation);
            externalDetailsCounter.SetValue(value, !withAnimation);
        }

        public void AddMoney(int value, bool withAnimation = true)
        {
            SetMoney(moneyCounter.target + value, withAnimation);
        }

        public void SetMoney(int value, bool withAnimation = true)
        {
            moneyCounter.SetValue(value, !withAnimation);
            externalMoneyCounter.SetValue(value, !withAnimation);
        }

        void Awake()
        {
            PlayFabUserInfoCtrl.onUpdateCurrency += OnUpdateCurrency;
        }

        void OnDestroy()
        {
            PlayFabUserInfoCtrl.onUpdateCurrency -= OnUpdateCurrency;
        }

        private void Update()
        {
            UpdatePremium();
        }

        void OnEnable()
        {
            This = this;
            OnUpdateCurrency(false);
        }

        void OnUpdateCurrency()
        {
            OnUpdateCurrency(true);
        }

        void OnUpdateCurrency(bool withAnimation)
        {
            try
            {
                // Both the event handler and OnEnable come through here. While OpenChestPanel has
                // automaticUpdate off, neither changes the counters.
                if (automaticUpdate)
                    UpdateCurrency(withAnimation);
            }
            catch (Exception e)
            {
                // Errors are only logged, so a failing lookup never propagates to whoever raised
                // the event.
                Debug.Log("<ERROR> Currency update error: " + e);
            }
        }

        private void UpdatePremium()
        {
            if (!premiumObject || !premiumCounter)
                return;

            TimeSpan time = PlayFabPremiumCtrl.GetUserPremiumTime();

            // The activeSelf checks skip SetActive when the state already matches. The external
            // object and counter are optional and null-checked.
            if (time.TotalSeconds <= 0)
            {
                if (premiumObject.activeSelf)
                    premiumObject.SetActive(false);
                if (externalPremiumObject != null &&  externalPremiumObject.activeSelf)
                    externalPremiumObject.SetActive(false);
                return;
            }

            if (!premiumObject.activeSelf)
                premiumObject.SetActive(true);

            if (externalPremiumObject != null && !externalPremiumObject.activeSelf)
                externalPremiumObject.SetActive(true);

            premiumCounter.text = StringFormatHelper.TimeSpanForGay(time, false, 2);

            if (externalPremiumCounter != null)
                externalPremiumCounter.text = StringFormatHelper.TimeSpanForGay(time, false, 2);
        }
    }
}
