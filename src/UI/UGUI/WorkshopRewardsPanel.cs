/*
 * Shows workshop rewards one at a time in a popup. Rewards arrive through the OnNewRewardsGranted
 * event subscribed in Awake. They are queued with produced items first and one entry per level
 * reward after, and the first one is shown at once. Each OK click clears the panels and their
 * spawned graphics, then shows the next queued reward; the popup stays closed once the queue is
 * empty.
 */
using UI.UGUI.Workshop;
using UnityEngine;
using SolleTia.BackEnd;
using UnityEngine.UI;
using System.Collections;

namespace UI.UGUI
{
    public class WorkshopRewardsPanel : MonoBehaviour
    {
        [SerializeField]
        private GameObject producedItemsPanel;

        [SerializeField]
        private GameObject rewardedItemsPanel;

        [SerializeField]
        private GameObject producedItemsContainer;

        [SerializeField]
        private GameObject rewardedItemsContainer;

        [SerializeField]
        private RectTransform producedPanelOkButtonTransform;

        [SerializeField]
        private Text workshopNewLevelText;

        [SerializeField]
        private RectTransform rewardedItemsRectTransfrom;

        [SerializeField]
        private ScrollRect rewardedItemsScrollRect;

        /// <summary>
        /// Rewards still waiting to be shown. Each OK click dequeues one.
        /// </summary>
        private System.Collections.Generic.Queue<WorkshopItemReward> rewardedItems = new System.Collections.Generic.Queue<WorkshopItemReward>();

        public void ShowAllRewards(WorkshopRewards rewards)
        {
            // A null payload is ignored; otherwise new rewards are appended behind any still
            // queued.
            if (rewards == null)
                return;

            FillRewardsQueue(rewards);
            TryShowNextReward();
        }


        public void OnButtonOkClick()
        {
            ClearAll();
            TryShowNextReward();
        }

        private void Awake()
        {
            PlayFabWorkshopCtrl.OnNewRewardsGranted += ShowAllRewards;
        }

        void OnDestroy()
        {
            PlayFabWorkshopCtrl.OnNewRewardsGranted -= ShowAllRewards;
            StopAllCoroutines();
        }

        private void FillRewardsQueue(WorkshopRewards rewards)
        {
            // All produced items together become a single queue entry, while each level reward
            // becomes its own entry.
            if (rewards.ProducedItems != null && rewards.ProducedItems.Length > 0)
            {
                WorkshopItemReward reward = WorkshopRewardsCreator.GetRewardedItem(rewards.ProducedItems);
                rewardedItems.Enqueue(reward);
            }

            if (rewards.RewardedItems != null && rewards.RewardedItems.Length > 0)
            {
                foreach (var rewardsForLevel in rewards.RewardedItems)
                {
                    WorkshopItemReward reward = WorkshopRewardsCreator.GetRewardedItem(rewardsForLevel);
                    rewardedItems.Enqueue(reward);
                }
            }
        }

        private void TryShowNextReward()
        {
            if (rewardedItems.Count > 0)
            {
                var rewardedWorkshopItem = rewardedItems.Dequeue();

                // A reward carrying a new workshop level goes to the rewarded panel; one without a
                // level goes to the produced panel.
                var showPanel = rewardedWorkshopItem.NewWorkshopLevel.HasValue ? rewardedItemsPanel : producedItemsPanel;
                var parentObject = rewardedWorkshopItem.NewWorkshopLevel.HasValue ? rewardedItemsContainer : producedItemsContainer;

                // The level is shown one higher than the stored value, so NewWorkshopLevel 2 reads
                // as level 3.
                if (rewardedWorkshopItem.NewWorkshopLevel.HasValue)
                    workshopNewLevelText.text = string.Format(Localization.Get("workshop_reached_level"), rewardedWorkshopItem.NewWorkshopLevel + 1);

                showPanel.SetActive(true);
                rewardedWorkshopItem.CreateGraphics(parentObject);

                // The layout is rebuilt and canvases refreshed first, so the scroll rect has the
                // new content size before it is set to the top.
                LayoutRebuilder.ForceRebuildLayoutImmediate(rewardedItemsRectTransfrom);
                Canvas.ForceUpdateCanvases();

                rewardedItemsScrollRect.verticalNormalizedPosition = 1f;
                StartCoroutine(ScrollToTopCoroutine());                
            }

            // Runs even when the queue was empty, keeping the OK button drawn above any spawned
            // items.
            if (producedPanelOkButtonTransform == null)
                return;

            producedPanelOkButtonTransform.SetAsLastSibling();
        }

        private void ClearAll()
        {
            producedItemsPanel.SetActive(false);
            rewardedItemsPanel.SetActive(false);

            rewardedItemsContainer.DestroyAllChilds();
            StopAllCoroutines();


            // The predicate reports true only for children whose LayoutElement has ignoreLayout
            // set; children without that component report false.
            producedItemsContainer.DestroyAllChilds((gameObject) =>
            {
                var ignoreLayout = gameObject.GetComponent<LayoutElement>()?.ignoreLayout;
                return ignoreLayout.HasValue ? ignoreLayout.Value : false;
            });
        }

        /// <summary>
        /// Re-applies the top position each frame until the scroll stays within 0.05 of 1. ClearAll
        /// stops this when the reward is dismissed.
        /// </summary>
        private IEnumerator ScrollToTopCoroutine()
        {
            while (System.Math.Abs(rewardedItemsScrollRect.verticalNormalizedPosition - 1f) > 0.05f)
            {
                Canvas.ForceUpdateCanvases();
                rewardedItemsScrollRect.verticalNormalizedPosition = 1f;
                yield return null;
            }
        }
    }
}
