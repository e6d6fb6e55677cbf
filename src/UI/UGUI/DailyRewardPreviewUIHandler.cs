/*
 * Drives one daily reward card. ShowItem fills the day label and renames the object to the day
 * padded to four digits. It stores the reward and day, builds the item graphic and sets the
 * ads-bonus value from the bundle's first virtual currency. Visibility lives in the CanvasGroup
 * alpha: Show sets it at once, while ShowWithFade moves it one step toward 0 or 1 per call, so a
 * caller must call it every frame to finish a fade. Clicks go out through OnClick with the card
 * itself as the argument.
 */
using SolleTia.BackEnd;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class DailyRewardPreviewUIHandler : MonoBehaviour
    {
        public System.Action<DailyRewardPreviewUIHandler> OnClick;

        [SerializeField]
        public Text dayLabel;
        [SerializeField]
        public Text nameLabel;
        [SerializeField]
        public Transform contentPos;

        [SerializeField]
        public GameObject adsBonus;
        [SerializeField]
        public Text adsBonusValue;

        protected GameObject _content;

        private CanvasGroup canvasGroup;

        /// <summary>
        /// This is the velocity state for Mathf.SmoothDamp, and it is kept between ShowWithFade
        /// calls so that the damping carries over from frame to frame.
        /// </summary>
        private float smoothVelocity;
        /// <summary>
        /// This is the alpha tolerance: within 0.03 of its target, a fade counts as done.
        /// </summary>
        private float deltaAlpha = 0.03f;

        public PlayFabDailyRewardsCtrl.Reward Reward { get; protected set; }
        public int Day { get; protected set; }
        public string AdsBonusObjectName
        {
            get
            {
                // Returns the child's name rather than the object, so a copied card can look up
                // its own ads-bonus child by name.
                return adsBonus == null ? null : adsBonus.gameObject.name;
            }
        }

        public bool Visible
        {
            get
            {
                // Any alpha above zero counts as visible, including a card that is partway through
                // a fade.
                return canvasGroup.alpha > 0f;
            }
        }

        private void Awake()
        {
            canvasGroup = GetComponent<CanvasGroup>();
        }

        public void ShowItem(PlayFabDailyRewardsCtrl.Reward reward, int day = 0)
        {
            if (dayLabel)
            {
                dayLabel.text = Localization.Get("common_day", true) + " " + day;
            }
            // For example, day 7 gives the name 0007 and day 12 gives 0012.
            gameObject.name = name = day.ToString("0000");
            Day = day;
            Reward = reward;

            // Day and Reward are stored before this check, so a card with no catalog item still
            // reports them but keeps its old graphic and labels.
            if (reward?.catalogItem == null)
            {
                return;
            }
            if (_content)
            {
                Destroy(_content);
            }
            if (contentPos)
            {
                _content = UIFactory.CreateItem(reward.catalogItem, contentPos.gameObject, UIFactory.GraphicType.DailyReward);
            }

            var itemInfo = new PlayFabItemInfoParcer.ItemInfo(reward.catalogItem);
            if (nameLabel)
            {
                nameLabel.text = itemInfo.CardTitle;
            }

            // Only the first key in the dictionary's enumeration is used; for example, a bundle
            // with one currency of amount 50 shows 50.
            if (reward.catalogItem?.Bundle?.BundledVirtualCurrencies?.Count > 0)
            {
                var keys = reward.catalogItem?.Bundle?.BundledVirtualCurrencies?.Keys;

                string key = string.Empty;
                
                foreach (var kv in keys)
                {
                    key = kv;
                    break;
                }

                if (adsBonusValue != null)
                    adsBonusValue.text = reward.catalogItem?.Bundle?.BundledVirtualCurrencies[key].ToString();
            }
        }

        public void Show(bool show)
        {
            gameObject.SetActive(show);
            canvasGroup.alpha = show ? 1f : 0f;
        }

        public void ShowAdsBonus()
        {
            adsBonus.SetActiveSafe(true);
        }

        public void ShowWithFade(bool show)
        {
            // The object is activated first so that a hidden card can fade in; on the way out it
            // is deactivated only once the alpha has reached the tolerance.
            gameObject.SetActive(true);

            if (show)
            {
                if (canvasGroup.alpha >= 1f - deltaAlpha)
                {
                    return;
                }
            }
            else
            {
                if (canvasGroup.alpha <= deltaAlpha)
                {
                    gameObject.SetActive(false);
                    return;
                }
            }

            // This takes one SmoothDamp step with a smoothing time of 0.3 seconds.
            var newVal = Mathf.SmoothDamp(canvasGroup.alpha, show ? 1f : 0f, ref smoothVelocity, 0.3f);
            canvasGroup.alpha = newVal;
        }

        /// <summary>
        /// Deactivates the card only when its alpha is fully zero.
        /// </summary>
        protected void OnFinishTween()
        {
            if (canvasGroup.alpha <= 0)
            {
                gameObject.SetActive(false);
            }
        }

        public void OnClickItem()
        {
            OnClick?.Invoke(this);
        }
    }
}
