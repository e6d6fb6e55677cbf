/*
 * Lists the current quests, placing one QuestsUIHandler at each designer-assigned position. Rows
 * are rebuilt on every enable and whenever PlayFabQuestsCtrl reports new quest data. A loading
 * object is shown between the begin and finish of a reward claim. Activate and Close register the
 * panel with UIPanelsHandler and raise the open and close callbacks. The panel also serves as the
 * recommendation panel for claiming quest rewards, where showing it simply activates it.
 */
namespace UI.UGUI
{
    using System;
    using System.Collections.Generic;
    using SolleTia.BackEnd;
    using UI.UGUI.Recommendations;
    using Tutorial.DynamicTutorial;
    using UnityEngine;

    /// <summary>
    ///     Квест панель.
    /// </summary>
    public class QuestsPanel : MonoBehaviour, IRecommendationPanel<ClaimQuestRewardsRecommendationDetails>
    {
        #region Designer variables

        [SerializeField]
        private GameObject questPrefab;
        [SerializeField]
        private GameObject emptyQuestPrefab;
        [SerializeField]
        private GameObject questLoadingObject;
        /// <summary>
        /// Slot transforms: quest i goes under positions[i], and quests beyond the slot count get
        /// no row.
        /// </summary>
        [SerializeField]
        private List<Transform> positions = new List<Transform>();

        #endregion

        #region Instance variables

        private List<QuestsUIHandler> quests = new List<QuestsUIHandler>();

        /// <summary>
        /// Raised by Close before the panel is deactivated; QuestsBlockButton subscribes to it.
        /// </summary>
        public Action OnPanelClosed;
        
        /// <summary>
        /// Static, so it is raised whenever any QuestsPanel instance activates.
        /// </summary>
        public static Action OnPanelActivate;

        #endregion

        private void Awake()
        {
            PlayFabQuestsCtrl.Instance.OnQuestsGetted += OnQuestsGetted;
            PlayFabQuestsCtrl.Instance.OnBeginClaimReward += OnBeginClaimReward;
            PlayFabQuestsCtrl.Instance.OnFinishClaimReward += OnFinishClaimReward;
        }

        private void OnBeginClaimReward()
        {
            questLoadingObject.gameObject.SetActive(true);
        }

        private void OnFinishClaimReward()
        {
            questLoadingObject.gameObject.SetActive(false);
        }

        /// <summary>
        /// Subscribed from Awake, so rows are rebuilt through the enable path even while the panel
        /// is hidden.
        /// </summary>
        private void OnQuestsGetted()
        {
            OnEnable();
        }

        /// <summary>
        ///     Called when object on panel enabled
        /// </summary>
        private void OnEnable()
        {
            // Existing rows are destroyed first, so repeated rebuilds never duplicate rows.
            foreach (var quest in quests)
            {
                Destroy(quest.gameObject);
            }
            quests.Clear();
            
            // Indexes past the slot count are skipped rather than ending the loop. Passing true
            // lets these rows show their ads button.
            for (var i = 0; i < PlayFabQuestsCtrl.Instance.InGameQuestsInfo.quests.Length; i++)
            {
                if (i >= positions.Count)
                {
                    continue;
                }
                var clone = UIHelper.AddChild(positions[i].gameObject, questPrefab);
                QuestsUIHandler handler = clone.GetComponent<QuestsUIHandler>();
                quests.Add(handler);
                handler.SetQuest(PlayFabQuestsCtrl.Instance.InGameQuestsInfo.quests[i], true);
            }
        }

        public void Activate()
        {
            UIPanelsHandler.RegisterPanel(HandledPanel.QuestsPanel, true);
            gameObject.SetActive(true);
            
            if (OnPanelActivate == null)
            {
                return;
            }
            OnPanelActivate();
        }

        /// <summary>
        /// Order matters: the panel unregisters first, then OnPanelClosed lets QuestsBlockButton
        /// save its count, then the panel is deactivated and the recommendation close event fires.
        /// Finally, a suitable tutorial is raised only when the tutorial controller exists.
        /// </summary>
        public void Close()
        {
            UIPanelsHandler.RegisterPanel(HandledPanel.QuestsPanel, false);
            if (OnPanelClosed != null)
            {
                OnPanelClosed();
            }

            gameObject.SetActive(false);

            if (OnRecommendationPanelClosed != null)
            {
                OnRecommendationPanelClosed();
            }

            if (DynamicTutorialsController.Instance == null)
            {
                return;
            }
            DynamicTutorialsController.Instance.RaiseSuitableTutorial();
        }

        private void OnDestroy()
        {
            PlayFabQuestsCtrl.Instance.OnQuestsGetted -= OnQuestsGetted;
            PlayFabQuestsCtrl.Instance.OnBeginClaimReward -= OnBeginClaimReward;
            PlayFabQuestsCtrl.Instance.OnFinishClaimReward -= OnFinishClaimReward;
        }
        
        #region Implementation of IRecommendationPanel<ClaimQuestRewardsRecommendationDetails>
            
        public event Action OnRecommendationPanelClosed;

        /// <summary>
        /// The details are not used; showing just activates the panel. Updating does nothing, and
        /// no reminder screen point is given.
        /// </summary>
        public void ShowPanel(ClaimQuestRewardsRecommendationDetails details)
        {
            Activate();
        }

        public void UpdatePanel(ClaimQuestRewardsRecommendationDetails details)
        {
            
        }

        public Vector2? GetReminderScreenPoint(ClaimQuestRewardsRecommendationDetails details)
        {
            return null;
        }

        #endregion
    }
}
