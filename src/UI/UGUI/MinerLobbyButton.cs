/*
 * Drives the lobby's miner button every frame. It fetches either the active miner or the one
 * available to buy, and shows that miner's part-progress icons and a timer. With an active miner,
 * the timer counts down to the next part. Otherwise it counts down to the end of the discount, or
 * is hidden when there is no discount. Clicking opens the active miner's info, or the offer to buy
 * one.
 */
using System;
using System.Linq;
using Core.Helpers;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class MinerLobbyButton : MonoBehaviour
    {
        [SerializeField] private Button button;
        [SerializeField] private CanvasGroup buttonCanvasGroup;
        /// <summary>
        /// Progress stages, each with a ProgressPercent threshold, images and optional text.
        /// ShowIconsWithProgress lights at most one stage.
        /// </summary>
        [SerializeField] private MinerProgress[] activeParts;
        [SerializeField] private AlphaTweenerReplace[] partReadyToClaimTweeners;
        [SerializeField] private Text discountTimer;

        #region UI methods

        public void OnButtonClick()
        {
            if (PlayFabMinerCtrl.ActiveMinerExist())
            {
                PlayFabMinerCtrl.ShowActiveMinerInfo();
            }
            else
            {
                PlayFabMinerCtrl.ShowAvailableForBuyMinerInfo();
            }
        }

        #endregion

        #region Unity methods

        /// <summary>
        /// A null info shows the not-bought state. For an active miner, the timer shows the time to
        /// the next part, or is blank when the difference has no value or NextPartDate has passed.
        /// Otherwise the timer shows only during a discount, and is blank once DiscountExpiredDate
        /// is behind server time.
        /// </summary>
        private void UpdateButtonState([CanBeNull] MinerUIInfo minerInfo, bool active, bool discount)
        {
            if (minerInfo == null)
            {
                discountTimer.enabled = false;
                SetNoBoughtButtonState();
                return;
            }

            if (active)
            {
                discountTimer.enabled = true;
                ShowIconsWithProgress(minerInfo.NextPartProgressPercent);
                var timeToNextPiece = minerInfo.NextPartDate - PlayFabCtrl.ServerTime;
                if (!timeToNextPiece.HasValue || PlayFabCtrl.ServerTime > minerInfo.NextPartDate)
                {
                    discountTimer.text = string.Empty;
                    return;
                }

                discountTimer.text = timeToNextPiece.Value.TimeSpanForGay();
                return;
            }
            
            if (!discount)
            {
                discountTimer.enabled = false;
                return;
            }

            discountTimer.enabled = true;
            if (PlayFabCtrl.ServerTime > PlayFabMinerCtrl.DiscountExpiredDate)
            {
                discountTimer.text = string.Empty;
            }
            else
            {
                TimeSpan t = PlayFabMinerCtrl.DiscountExpiredDate - PlayFabCtrl.ServerTime;
                discountTimer.text = t.TimeSpanForGay(false);
            }
        }

        private void SetNoBoughtButtonState()
        {
            ShowIconsWithProgress(-1);
        }

        private void ShowIconsWithProgress(int progressInPercents)
        {
            // The ready-to-claim tweeners run only at exactly 100 percent.
            partReadyToClaimTweeners.ForEach(tweener => { tweener.enabled = progressInPercents == 100; });

            activeParts.ForEach(activePart =>
            {
                activePart.activateImages.ForEach(actImage => { actImage.enabled = false; });
                if (activePart.activatedText != null)
                {
                    activePart.activatedText.enabled = false;
                }
            });

            // Picks the last stage, in array order, whose threshold is at or below the progress.
            // For example, with thresholds 0, 50 and 100 and a progress of 70, this is the 50
            // stage. All stages were switched off above, so only this stage ends up lit.
            var showParent =
                activeParts.LastOrDefault(a => a.ProgressPercent <= progressInPercents);
            // When no stage qualifies, for example with the -1 used for the not-bought state,
            // LastOrDefault yields the default MinerProgress. This comparison then skips lighting
            // anything.
            if (!new MinerProgress().Equals(showParent))
            {
                showParent.activateImages.ForEach(image => image.enabled = true);
                if (showParent.activatedText != null)
                {
                    showParent.activatedText.enabled = true;
                }
            }
        }

        /// <summary>
        /// Polls PlayFabMinerCtrl every frame. When neither an active nor a buyable miner info
        /// exists, the button keeps whatever it showed last.
        /// </summary>
        private void Update()
        {
            bool discount = PlayFabMinerCtrl.DiscountMiner;
            var activeMinerExist = PlayFabMinerCtrl.ActiveMinerExist();
            var minerUiInfo = activeMinerExist
                ? PlayFabMinerCtrl.GetActiveMinerInfo()
                : PlayFabMinerCtrl.GetAvailableForBuyMinerInfo();

            if (minerUiInfo == null)
            {
                return;
            }

            UpdateButtonState(minerUiInfo, activeMinerExist, discount);
        }

        private void Awake()
        {
            PlayFabLoginCtrl.onLogOut += OnLogOut;
        }

        /// <summary>
        /// Resets the icons to the not-bought state and blanks and hides the timer when the player
        /// logs out.
        /// </summary>
        private void OnLogOut()
        {
            SetNoBoughtButtonState();
            discountTimer.enabled = false;
            discountTimer.text = string.Empty;
        }

        private void OnDestroy()
        {
            PlayFabLoginCtrl.onLogOut -= OnLogOut;
        }

        #endregion
    }
}
