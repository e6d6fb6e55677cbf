/*
 * Shows each recently changed quest one at a time and animates its progress from the value before
 * the change to the current value. ShowWindow copies PlayFabQuestsCtrl.Instance.ChangedQuests
 * (quest id to amount gained), builds one hidden row per entry, and calls ShowNextQuest. Each
 * received reward advances to the next row. Stepping past the last row hides the window and
 * reports the close through OnWindowClose. ShowState allows showing only while ChangedQuests is
 * not empty.
 */
namespace UI.UGUI {
    using System;
    using System.Collections.Generic;
    using Core.Shared.Quests;
    using SolleTia.BackEnd;
    using Quests;
    using UnityEngine;
    using UnityEngine.UI;

    public class QuestRewardPanel : MonoBehaviour, IManageableWindow {

        protected Action<IManageableWindow> onWindowClose;

        [SerializeField, Header("IManageableWindow settings")]
        protected string windowId;
        [SerializeField]
        protected WindowShowMoment showMoment;
        [SerializeField]
        protected int windowPriority;
        [SerializeField]
        protected int maxWindowsStackSizeToShow;

        [SerializeField]
        private GameObject proceedBlock;
        [SerializeField]
        private GameObject loadingObject;
        [SerializeField]
        private Transform questsParent;
        [SerializeField]
        private Text rewardText;

        /// <summary>
        /// Index of the row being shown; it is -1 before the first ShowNextQuest call.
        /// </summary>
        private int currentQuestIndex;

        /// <summary>
        /// Snapshot of ChangedQuests mapping each quest id to the amount its progress grew by. It
        /// is used to work out where each animation starts.
        /// </summary>
        private Dictionary<string, int> changedQuests = new Dictionary<string, int>();

        [SerializeField]
        private GameObject questsPrefab;

        private List<QuestsUIHandler> quests = new List<QuestsUIHandler>();

        public string WindowId
        {
            get { return windowId; }
        }

        public WindowShowMoment ShowMoment
        {
            get { return showMoment; }
        }

        public int WindowPriority
        {
            get { return windowPriority; }
        }

        public int MaxWindowsStackSizeToShow
        {
            get { return maxWindowsStackSizeToShow; }
        }

        public Action<IManageableWindow> OnWindowClose
        {
            get { return onWindowClose; }
            set { onWindowClose = value; }
        }

        public WindowShowState ShowState
        {
            get { return PlayFabQuestsCtrl.Instance.ChangedQuests.Count > 0 ? WindowShowState.CanShowImmediately : WindowShowState.Forbidden; }
        }

        /// <summary>
        /// Subscribes on every call. HideWindow removes only OnReceivedReward; OnDestroy removes
        /// all three handlers.
        /// </summary>
        public void ShowWindow()
        {
            PlayFabQuestsCtrl.Instance.OnReceivedReward += OnReceivedReward;
            PlayFabQuestsCtrl.Instance.OnBeginClaimReward += OnBeginClaimReward;
            PlayFabQuestsCtrl.Instance.OnFinishClaimReward += OnFinishClaimReward;
            
            // Rows and the snapshot from a previous showing are discarded, so the window reflects
            // only the current changes.
            foreach (QuestsUIHandler oldQuest in quests)
            {
                Destroy(oldQuest.gameObject);
            }
            quests.Clear();
            changedQuests.Clear();
            if (PlayFabQuestsCtrl.Instance.ChangedQuests.Count != 0)
            {
                foreach (KeyValuePair<string, int> pair in PlayFabQuestsCtrl.Instance.ChangedQuests)
                {
                    changedQuests.Add(pair.Key, pair.Value);
                }
            }
            
            currentQuestIndex = -1;
            gameObject.SetActive(true);

            // Rows are created in dictionary enumeration order and all start hidden; ShowNextQuest
            // reveals them one by one. Passing false keeps each row's ads button hidden.
            foreach (KeyValuePair<string, int> pair in changedQuests)
            {
                var go = Instantiate(questsPrefab, questsParent);
                QuestsUIHandler handler = go.GetComponent<QuestsUIHandler>();
                handler.SetQuest(QuestsHelper.GetQuest(pair.Key), false);
                go.gameObject.SetActive(false);
                quests.Add(handler);
            }
            
            ShowNextQuest();
        }

        private void OnBeginClaimReward()
        {
            loadingObject.SetActive(true);
        }

        private void OnFinishClaimReward()
        {
            loadingObject.SetActive(false);
        }

        /// <summary>
        /// A received reward moves on to the next quest. ShowNextQuest then sets proceedBlock again
        /// for that quest.
        /// </summary>
        private void OnReceivedReward(string type, int value)
        {
            loadingObject.gameObject.SetActive(false);
            proceedBlock.SetActive(true);
            ShowNextQuest();
        }
        
        /// <summary>
        /// Advances the index and hides the window once it passes the last row. Otherwise it
        /// re-fetches the quest by id for current data and activates proceedBlock only while that
        /// quest is unfinished. It then animates from (current minus gain) to current, both clamped
        /// to the level target.
        /// </summary>
        public void ShowNextQuest()
        {
            
            currentQuestIndex++;
            if (currentQuestIndex >= quests.Count)
            {
                HideWindow();
            }
            else
            {
                GetComponent<Animator>().Play("FinishResultPanel-ShowChallenge", -1, 0);
                quests[currentQuestIndex].gameObject.SetActive(true);
                
                InGameQuest quest = QuestsHelper.GetQuest(quests[currentQuestIndex].ElementQuest.id);

                proceedBlock.SetActive(!quest.IsFinished());

                float currentProgress = QuestsHelper.CalculateQuestCurrentProgress(quest);
                // Example: current 7, gain 3 and target 5 give begin 4; both begin and current
                // then clamp to 5, so the bar animates from 5 to 5 over (5 - 5) / 3 = 0.
                float beginProgress = currentProgress - changedQuests[quest.id];
                float statusProgress = QuestsHelper.CalculateQuestProgressStatus(quest);

                if (beginProgress > statusProgress)
                {
                    beginProgress = statusProgress;
                }

                if (currentProgress > statusProgress)
                {
                    currentProgress = statusProgress;
                }

                // The duration is one third of the clamped gain. AnimateProgress clamps it to 0 to
                // 3 and divides it by 3 again.
                quests[currentQuestIndex].AnimateProgress((int) beginProgress, (int) currentProgress, (int)statusProgress,
                    ((currentProgress - beginProgress) / 3));
            }
        }

        /// <summary>
        /// Letting the window manager know through onWindowClose is skipped when no one has
        /// assigned it.
        /// </summary>
        public void HideWindow()
        {
            PlayFabQuestsCtrl.Instance.OnReceivedReward -= OnReceivedReward;
            gameObject.SetActive(false);
            if (onWindowClose == null) {
                return;
            }
            onWindowClose(this);
        }

        private void OnDestroy()
        {
            PlayFabQuestsCtrl.Instance.OnReceivedReward -= OnReceivedReward;
            PlayFabQuestsCtrl.Instance.OnBeginClaimReward -= OnBeginClaimReward;
            PlayFabQuestsCtrl.Instance.OnFinishClaimReward -= OnFinishClaimReward;
        }
    }
}
