/*
 * Drives a Unity UI Button that asks AdsCtrl to show a rewarded ad and keeps the button's
 * interactability and label in step with AdsCtrl.AdsAvailability. InitializeAdsButton stores the
 * ad type, the label text and the callbacks, and one of the Configure methods can then attach an
 * item identifier to the parameter sent with the ad request. The state is refreshed whenever
 * AdsCtrl raises OnUpdateAdsInfo, on enable, on SetActive, after a click and after each ad result.
 * An optional condition checked on click can stop the ad from being shown.
 */
#region

using System;
using JetBrains.Annotations;
using Microsoft.CSharp.RuntimeBinder;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace UI.UGUI
{
    public class AdsButton : MonoBehaviour
    {
        [SerializeField] private Text adsInfoText;
        [SerializeField] private GameObject progressionObject;
        [SerializeField] private Image adsIcon;

        private Button selfButtton;
        private string savedCommonButtonText;
        private Action<bool> savedAdsCallback;
        private Action savedClickShowAdsCallback;
        private Func<bool> savedCondition;
        private AdsCtrl.AdsType savedAdsType;
        /// <summary>
        /// An anonymous object, passed as dynamic, that always holds the adsType string and at most
        /// one identifier; each Configure call replaces it whole.
        /// </summary>
        private dynamic functionalParameter;
        private bool destroyed;

        public bool LastConditionCheckResult { get; private set; }

        public void InitializeAdsButton(AdsCtrl.AdsType adsType, Action<bool> showAdsCallback = null,
                                        Action onClickShowAdsCallback = null)
        {
            savedAdsType = adsType;
            savedClickShowAdsCallback = onClickShowAdsCallback;
            savedCommonButtonText = AdsHelper.GetCommonAdsDescription(adsType);
            // Wraps the caller's callback so the button refreshes after every ad result, once that
            // callback has run.
            savedAdsCallback = result =>
            {
                showAdsCallback?.Invoke(result);
                UpdateButtonState();
            };
            // Drops any earlier identifier, so the Configure methods must be called after this
            // method; they also read savedAdsType.
            functionalParameter = new {adsType = adsType.ToString()};

            UpdateButtonState();
        }

        /// <summary>
        /// Only one condition is kept, and a later call replaces it.
        /// </summary>
        public void AddConditionForButton(Func<bool> condition)
        {
            savedCondition = condition;
        }

        public void ConfigureUpgradeSpeedUpAds(string itemId)
        {
            SetItemId(itemId);
        }

        public void ConfigureQuestAddProgressAds(string questId)
        {
            SetItemId(questId);
        }

        public void ConfigureWorkshopSpeedUpAds(int itemIndex)
        {
            SetItemIndex(itemIndex);
        }

        public void ConfigureChestSpeedUpAds(string itemInstanceId)
        {
            SetItemInstanceId(itemInstanceId);
        }

        public void SetActive(bool value)
        {
            gameObject.SetActiveSafe(value);

            UpdateButtonState();
        }

        private void UpdateButtonState()
        {
            // The wrapped ad callback and the event can still reach this after OnDestroy, so it
            // returns before touching the destroyed component.
            if (destroyed)
                return;

            var adsAvailability = AdsCtrl.AdsAvailability;
            UpdateButtonStateWithAvailability(adsAvailability);
        }

        private void UpdateButtonStateWithAvailability(ShowAdsAvailability adsAvailability)
        {
            progressionObject.SetActiveSafe(false);

            selfButtton.InteractableSafe(adsAvailability.Available());

            if (adsInfoText != null)
            {
                // Not-available takes priority over needing more battles; every other state shows
                // the common text from AdsHelper.
                if (adsAvailability.NotAvailable())
                {
                    adsInfoText.text = Localization.Get("advertisement_not_available",true);
                }
                else if (adsAvailability.NeedMoreAttempts())
                {
                    adsInfoText.text = string.Format(Localization.Get("advertisement_fights_required",true), AdsCtrl.BattlesLeftCount);
                }
                else
                {
                    adsInfoText.text = savedCommonButtonText;
                }
            }
        }

        private void OnButtonClick()
        {
            // A failing condition skips the ad, but the click callback still fires, and
            // LastConditionCheckResult is set first so that callback can tell the two cases apart.
            if (savedCondition != null && savedCondition() == false)
            {
                LastConditionCheckResult = false;
                savedClickShowAdsCallback?.Invoke();
                return;
            }

            LastConditionCheckResult = true;

            AdsCtrl.ShowRewardedAds(functionalParameter, savedAdsCallback);
            savedClickShowAdsCallback?.Invoke();
            UpdateButtonState();
        }

        #region System

        [UsedImplicitly]
        private void Awake()
        {
            AdsCtrl.OnUpdateAdsInfo += UpdateButtonState;
            InitializeButton();
        }

        private void InitializeButton()
        {
            var colors = ColorBlock.defaultColorBlock;
            // A disabled button keeps its normal color, so unavailability is shown only through
            // adsInfoText.
            colors.disabledColor = colors.normalColor;

            selfButtton = GetComponent<Button>();
            selfButtton.onClick.AddListener(OnButtonClick);
            selfButtton.colors = colors;
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            // AdsCtrl's event is static, so without this it would keep calling into the destroyed
            // button.
            AdsCtrl.OnUpdateAdsInfo -= UpdateButtonState;
            destroyed = true;
        }

        [UsedImplicitly]
        private void OnEnable()
        {
            UpdateButtonState();
        }

        #endregion

        private void SetItemId(string itemId)
        {
            // The anonymous property takes the argument's name, so itemId "a1" gives the
            // properties adsType and itemId = "a1".
            functionalParameter = new {adsType = savedAdsType.ToString(), itemId};
        }

        private void SetItemIndex(int itemIndex)
        {
            functionalParameter = new {adsType = savedAdsType.ToString(), itemIndex};
        }

        private void SetItemInstanceId(string itemInstanceId)
        {
            functionalParameter = new {adsType = savedAdsType.ToString(), itemInstanceId};
        }
    }
}
