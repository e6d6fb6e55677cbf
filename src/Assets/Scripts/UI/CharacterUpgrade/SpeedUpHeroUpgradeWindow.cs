/*
 * Shows a countdown window for a characteristic upgrade that is still running, with the price to
 * finish it at once and an ads option. Activate picks the matching icon, stores the characteristic
 * value and names, and fills the texts. Update then redraws the remaining time and price every
 * frame, and hides the window once the server time passes the activation time. Paying goes through
 * the parent block's request helper. While that request is pending, requestInProgress keeps the
 * window open and locked, until SpeedUpCallback clears it and asks the parent to refresh.
 */
using JetBrains.Annotations;
using SolleTia.BackEnd;
using SolleTia.CharacterUpgrades;
using SolleTia.CharacterUpgrades.UI;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.CharacterUpgrade
{
    public class SpeedUpHeroUpgradeWindow : MonoBehaviour
    {
        [SerializeField] private Text titleText;
        [SerializeField] private Text characteristicsText;
        [SerializeField] private Text characteristicsUpgradeRemainingTime;
        /// <summary>
        /// Serialized table of characteristic entries. Activate shows only the image of the entry
        /// whose id matches and keeps that entry as the current type.
        /// </summary>
        [SerializeField] private CharacteristicsTypes[] characteristicsTypes;
        [SerializeField] private Text upgradeNowCostText;
        [SerializeField] private GameObject progressionObject;
        [SerializeField] private Button speedUpNowButton;
        [SerializeField] private CharacterUpgradeBlock characterUpgradeBlock;
        [SerializeField] private AdsButton adsButton;


        /// <summary>
        /// Stays null when no entry matches the requested id, which makes Update skip all time
        /// work.
        /// </summary>
        private CharacteristicsTypes currentCharacterType;
        private CharacteristicsValue currentCharacteristicsValue;
        private string lastSelectedCharacteristicsName;
        private string lastCharacterName;

        /// <summary>
        /// Set while the finish-by-money request is pending. It blocks Deactivate and repeated taps
        /// until SpeedUpCallback runs.
        /// </summary>
        private bool requestInProgress;
        private bool inited;

        public void Activate(string characteristicsId, CharacteristicsValue value, string characterName)
        {
            // Awake is called directly because Unity runs it only once the object has first been
            // active, and the ads button must be initialized before it is configured below. The
            // inited flag makes a second call a no-op.
            Awake();
            // Resets the buttons and progression indicator that ShowProgression may have swapped
            // during an earlier request.
            progressionObject.SetActiveSafe(false);
            speedUpNowButton.gameObject.SetActiveSafe(true);
            adsButton.gameObject.SetActiveSafe(true);
            requestInProgress = false;
            currentCharacterType = null;
            currentCharacteristicsValue = value;
            lastCharacterName = characterName;
            lastSelectedCharacteristicsName = characteristicsId;
            // The ads key joins id and character name with an underscore, the same shape as the
            // key FinishCharacteristicsLearningByMoney sends.
            adsButton.ConfigureUpgradeSpeedUpAds(characteristicsId + "_" + characterName);
            foreach (var characteristicsType in characteristicsTypes)
            {
                if (characteristicsType.CharacteristicsId == characteristicsId)
                {
                    characteristicsType.CharacteristicsImage.gameObject.SetActive(true);
                    currentCharacterType = characteristicsType;
                }
                else
                {
                    characteristicsType.CharacteristicsImage.gameObject.SetActive(false);
                }
            }

            if (currentCharacterType == null)
            {
                Debug.LogError(string.Format("Can't find current characteristics with id = {0}", characteristicsId));
                return;
            }
            characteristicsText.text = Localization.Get(currentCharacterType.CharacteristicsTranslation);
            titleText.text = Localization.Get("advertisement_speed_up_upgrade");
            // Texts are filled before the object is shown, so the first visible frame already has
            // the time and price.
            WriteTimeToActivate();
            gameObject.SetActive(true);
            SetSpeedUpText();
        }

        private void Update()
        {
            if (currentCharacterType == null)
            {
                return;
            }
            WriteTimeToActivate();
        }

        private void WriteTimeToActivate()
        {
            // Once the activation time is in the past the upgrade needs no speeding up, so the
            // window closes instead of showing a negative time.
            if (currentCharacteristicsValue.TimeToActivate < PlayFabCtrl.ServerTime)
            {
                Deactivate();
                return;
            }

            if (!characteristicsUpgradeRemainingTime.gameObject.activeSelf)
            {
                characteristicsUpgradeRemainingTime.gameObject.SetActive(true);
            }

            var remainingTime = currentCharacteristicsValue.TimeToActivate - PlayFabCtrl.ServerTime;
            characteristicsUpgradeRemainingTime.text = Core.Helpers.StringFormatHelper.TimeSpanForGay(remainingTime);
            SetSpeedUpText();
        }

        private void SetSpeedUpText()
        {
            // The price cap uses the duration table entry of the next level. A current level of -1
            // reads index 0, and level 2 reads index 3.
            var currentLevel = currentCharacteristicsValue.GetCurrentLevel() + 1;
            var fullCost = Core.ClientMigration.Math.SkipsEntitiesMathHelper.CalculateCost(ChipsUpgradeSystem.ChipsCharacteristicsDurations[currentLevel]);
            var remainingTime = Core.ClientMigration.Math.SkipsEntitiesMathHelper.CalculateCost((int)(currentCharacteristicsValue.TimeToActivate - PlayFabCtrl.ServerTime).TotalSeconds);
            // Caps the displayed price at the cost of the whole next-level duration; if the
            // remaining time computes to 50 and the full duration to 40, the text shows 40.
            // Negative results, once the time has run out, display as 0.
            if (remainingTime > fullCost)
                remainingTime = fullCost;
            upgradeNowCostText.text = remainingTime < 0 ? "0" : remainingTime.ToString();
        }

        public void Deactivate()
        {
            // Ignored during a pending request, so the progression view stays until the server
            // answers.
            if (requestInProgress)
            {
                return;
            }

            gameObject.SetActive(false);
        }

        [UsedImplicitly]
        public void SpeedUpCharacteristics()
        {
            if (requestInProgress)
            {
                return;
            }

            // The price is recomputed from the remaining seconds at tap time and compared with the
            // "MO" balance. When the balance is short, the buy window opens and no request is
            // sent.
            var fullTime = Core.ClientMigration.Math.SkipsEntitiesMathHelper.CalculateCost((int)(currentCharacteristicsValue.TimeToActivate - PlayFabCtrl.ServerTime).TotalSeconds);
            if (fullTime > PlayFabUserInfoCtrl.GetCurrency("MO"))
            {
                characterUpgradeBlock.ShowBuyBillsWindow();
                return;
            }
            // The flag is raised before the request so a second tap or a Deactivate call cannot
            // hide or resend while it is in flight.
            requestInProgress = true;
            characterUpgradeBlock.RequestHelper.FinishCharacteristicsLearningByMoney(lastSelectedCharacteristicsName, lastCharacterName, SpeedUpCallback);
            ShowProgression();
        }

        [UsedImplicitly]
        private void OnDisable()
        {
            characterUpgradeBlock.OnUpdateWindow -= OnIncreaseCharacteristics;
        }

        [UsedImplicitly]
        private void Awake()
        {
            if (inited)
            {
                return;
            }

            adsButton.InitializeAdsButton(AdsCtrl.AdsType.UpgradeSpeedUpAds, ShowAdsCallback, OnClickShowAds);
            inited = true;
        }

        private void OnClickShowAds()
        {
            // Hides the window and shows the parent's loading block while the ad runs.
            // ShowAdsCallback refreshes the parent whatever the ad result.
            Deactivate();
            characterUpgradeBlock.EnableLoadingBlock();
        }

        private void ShowAdsCallback(bool result)
        {
            characterUpgradeBlock.UpdateWindow();
        }

        private void SpeedUpCallback()
        {
            // The flag must be cleared first, otherwise Deactivate would return without hiding.
            requestInProgress = false;
            Deactivate();
            characterUpgradeBlock.UpdateWindow();
        }

        private void ShowProgression()
        {
            progressionObject.SetActiveSafe(true);
            speedUpNowButton.gameObject.SetActiveSafe(false);
            adsButton.gameObject.SetActiveSafe(false);
        }

        [UsedImplicitly]
        private void OnIncreaseCharacteristics()
        {
            gameObject.SetActive(false);
        }
    }
}
