/*
 * Displays one quest: title, description with its target, progress bar and label, reward, level
 * stars, and the claim, swap and ads buttons. It sends claim or replace requests for that quest to
 * PlayFabQuestsCtrl. SetQuest fills everything from the quest at once. AnimateProgress hides the
 * buttons and animates the bar between two values, showing the claim button at the end if the
 * quest is finished. QuestsPanel uses only SetQuest, while QuestRewardPanel calls SetQuest and
 * then AnimateProgress.
 */
namespace UI.UGUI {
    using Core.Shared.Quests;
    using SolleTia.BackEnd;
    using Quests;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    public class QuestsUIHandler : MonoBehaviour {
        /// <summary>
        /// Quest last passed to SetQuest. Claiming, replacing and the end of the animation all act
        /// on it.
        /// </summary>
        private InGameQuest elementQuest;

        #region Designer variables

        [SerializeField]
        private Text titleLabel;
        [SerializeField]
        private Text descriptionLabel;
        [SerializeField]
        private Text progressLabel;
        [SerializeField]
        private Text revardLabel;
        [SerializeField]
        private Image progressSprite;
        [SerializeField]
        private GameObject newChallengeMark;
        [SerializeField]
        private Transform contentPos;
        [SerializeField]
        private GameObject swapButton;
        [SerializeField]
        private GameObject swapCostBlock;
        [SerializeField]
        private Text swapCostText;
        /// <summary>
        /// The two star arrays are indexed together by level, so activeStars must be at least as
        /// long as inActiveStars.
        /// </summary>
        [SerializeField]
        private GameObject[] inActiveStars;
        [SerializeField]
        private GameObject[] activeStars;
        [SerializeField]
        private Button claimRewardButton;
        [SerializeField]
        private GameObject progressObject;
        [SerializeField]
        private AdsButton adsButton;

        #endregion

        /// <summary>
        /// SetQuest calls Awake itself, and Unity calls it too. This flag makes the ads button
        /// initialize only once, whichever call comes first.
        /// </summary>
        private bool inited = false;

        public InGameQuest ElementQuest
        {
            get { return elementQuest; }
        }

        public void SetQuest(InGameQuest quest, bool showAdsButton)
        {
            // Any exception is logged with a "SetChallenge:" prefix, and the remaining steps are
            // skipped, leaving the row partly filled.
            try
            {
                Awake();

                adsButton.ConfigureQuestAddProgressAds(quest.id);

                elementQuest = quest;

                swapCostBlock.gameObject.SetActive(false);
                swapButton.SetActive(false);
                
                if (swapCostBlock.activeSelf)
                {
                    var quests = PlayFabQuestsCtrl.Instance.InGameQuestsInfo;
                    int sequenceNumber = quests.changeCount + 1;
                    swapCostText.text = quests.replaceCost[quests.replaceCost.Length > sequenceNumber ? sequenceNumber : quests.replaceCost.Length - 1].ToString();
                }
                
                // A finished quest shows a full bar and target/target whatever its stored count.
                // An unfinished quest shows the clamped ratio: 3 of 5 gives fill 0.6 and "3/5",
                // and 7 of 5 is clamped to "5/5". The swap button appears only when a free quest
                // change is available.
                bool isFinished = quest.IsFinished();
                SetElements(isFinished);

                float currentProgress = QuestsHelper.CalculateQuestCurrentProgress(quest);
                float progressStatusMax = QuestsHelper.CalculateQuestProgressStatus(quest);

                if (isFinished)
                {
                    swapButton.gameObject.SetActive(false);
                    adsButton.SetActive(false);
                    progressSprite.fillAmount = 1;
                    progressLabel.text = progressStatusMax + "/" + progressStatusMax;
                }
                else
                {
                    swapButton.gameObject.SetActive(PlayFabQuestsCtrl.Instance.IsFreeChangeQuest);
                    adsButton.SetActive(showAdsButton);
                    if (currentProgress > progressStatusMax)
                    {
                        currentProgress = progressStatusMax;
                    }
                    progressSprite.fillAmount = currentProgress / progressStatusMax;
                    progressLabel.text = currentProgress + "/" + progressStatusMax;
                }

                titleLabel.text = Localization.Get(quest.translationTitle);
                // Every "#" in the localized description is replaced with the target count. The
                // icon sprite is looked up by quest id.
                descriptionLabel.text = Localization.Get(quest.translationDesc).Replace("#", progressStatusMax.ToString());
                contentPos.GetComponent<Image>().sprite = UIInfoContainer.GetSpriteByName(quest.id);
                revardLabel.text = CalculateReward(quest).ToString();

                // Old listeners are removed first, so repeated SetQuest calls don't stack
                // duplicate claim or replace requests.
                claimRewardButton.onClick.RemoveAllListeners();
                claimRewardButton.onClick.AddListener(ClaimReward);

                swapButton.GetComponent<Button>().onClick.RemoveAllListeners();
                swapButton.GetComponent<Button>().onClick.AddListener(ReplaceQuest);

                // Stars 0 through level are active and the rest inactive. For example, level 1
                // with three stars lights stars 0 and 1 and leaves star 2 dark.
                for (int i = 0; i < elementQuest.level + 1; i++)
                {
                    if (inActiveStars.Length > i)
                    {
                        inActiveStars[i].gameObject.SetActive(false);
                        activeStars[i].gameObject.SetActive(true);
                    }
                }

                for (int i = elementQuest.level + 1; i < inActiveStars.Length; i++)
                {
                    if (inActiveStars.Length > i)
                    {
                        inActiveStars[i].gameObject.SetActive(true);
                        activeStars[i].gameObject.SetActive(false);
                    }
                }
            }
            catch (System.Exception error)
            {
                Debug.LogError("SetChallenge: " + error);
            }
        }
        
        private void SetElements(bool isQuestCompleted)
        {
            claimRewardButton.gameObject.SetActive(isQuestCompleted);
        }

        /// <summary>
        /// Reward of the first entry for the current level. An empty reward list throws here, and
        /// SetQuest's catch logs it.
        /// </summary>
        private int CalculateReward(InGameQuest quest)
        {
            return quest.levels[quest.level].reward[0].value;
        }

        /// <summary>
        /// Stops any running animation first. The duration is clamped to 0 to 3 and then divided by
        /// 3, so the animation lasts at most one second; QuestRewardPanel's value of 1/3 gives
        /// about 0.11 seconds.
        /// </summary>
        public void AnimateProgress(int start, int end, int fullProgress, float duration)
        {
            swapButton.gameObject.SetActive(false);
            claimRewardButton.gameObject.SetActive(false);
            progressObject.SetActive(true);
            StopAllCoroutines();
            duration = Mathf.Clamp(duration, 0, 3);
            StartCoroutine(AnimProgressCorutine(start, end, fullProgress, duration / 3));
        }

        private IEnumerator AnimProgressCorutine(int start, int end, int fullProgress, float duration)
        {
            // Waits one frame before taking the start time. Uses unscaled time, so it runs even
            // when the time scale is 0. Values are interpolated linearly, and the label shows the
            // truncated value.
            yield return null;
            float startTime = Time.unscaledTime;
            while (Time.unscaledTime - startTime < duration)
            {
                float delta = Mathf.Clamp01((Time.unscaledTime - startTime) / duration);
                float current = start + (end - start) * delta;
                progressSprite.fillAmount = current / fullProgress;
                progressLabel.text = ((int) current) + "/" + fullProgress;
                yield return null;
            }

            // Sets the exact end value, including when the duration is 0 and the loop never ran.
            progressSprite.fillAmount = (float) end / fullProgress;
            progressLabel.text = (end) + "/" + fullProgress;

            // Checks the quest object stored by SetQuest, not a freshly fetched one.
            if (elementQuest.IsFinished())
            {
                claimRewardButton.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Only sends the request. Loading and reward feedback come back through PlayFabQuestsCtrl
        /// events handled by the panels.
        /// </summary>
        public void ClaimReward()
        {
            PlayFabQuestsCtrl.Instance.SendClaimReward(elementQuest.id);
        }

        public void ReplaceQuest()
        {
            PlayFabQuestsCtrl.Instance.ReplaceQuest(elementQuest.id);
        }

        private void Awake() {
            if (inited) {
                return;
            }
            adsButton.InitializeAdsButton(AdsCtrl.AdsType.QuestAddProgressAds, ShowAdsCallback, OnClickShowAds);
            inited = true;
        }

        /// <summary>
        /// After a successful ad, user info is updated through PlayFabUserInfoCtrl; a failed ad
        /// changes nothing.
        /// </summary>
        private void ShowAdsCallback(bool result) {
            if (result) {
                PlayFabUserInfoCtrl.UpdateUserInfo(null, true, true);
            }
        }

        private void OnClickShowAds() {
            
        }
    }
}
