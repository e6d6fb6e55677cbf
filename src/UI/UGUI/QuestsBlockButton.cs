/*
 * Acts as the entry button for the quests panel. The button becomes interactable once the player
 * level reaches the quest unlock level. A warning mark appears when there are more quests than the
 * count saved under LastQuestsCount, and the number of finished quests is shown. OnQuestsGetted
 * recomputes these indicators on Awake, on each quest update from PlayFabQuestsCtrl, and after the
 * panel closes. Closing the panel saves the current quest count, which clears the warning until
 * the count grows. Opening the panel also moves the quests tutorial to its next step.
 */
namespace UI.UGUI
{
    using SolleTia.BackEnd;
    using Tutorial.DynamicTutorial;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Квест блок кнопка.
    /// </summary>
    public class QuestsBlockButton : MonoBehaviour
    {
        /// <summary>
        /// PlayerPrefs key, so the seen quest count persists between sessions.
        /// </summary>
        private const string LastQuestsCount = "LastQuestsCount";

        #region Designer variables

        [SerializeField]
        private Button selfButton;
        [SerializeField]
        private GameObject questWarningBlock;
        [SerializeField]
        private GameObject questsReadyBlock;
        [SerializeField]
        private Text questsReadCountText;
        [SerializeField]
        private QuestsPanel questPanel;

        #endregion

        #region Instance variables
        
        /// <summary>
        /// Quest count the player has already seen. It stays 0 when nothing was saved, so any
        /// quests trigger the warning on first run.
        /// </summary>
        private int lastQuestsCount;

        #endregion

        private void Awake()
        {
            PlayFabQuestsCtrl.Instance.OnQuestsGetted += OnQuestsGetted;
            
            if (PlayerPrefs.HasKey(LastQuestsCount))
            {
                lastQuestsCount = PlayerPrefs.GetInt(LastQuestsCount);
            }

            questPanel.OnPanelClosed += OnQuestsPanelClosed;
            
            OnQuestsGetted();
            
        }

        /// <summary>
        /// Both marks are reset first. If the quest list is missing, the button is disabled and
        /// nothing more is shown. The level check only sets interactable and does not affect the
        /// marks.
        /// </summary>
        private void OnQuestsGetted()
        {
            questWarningBlock.SetActive(false);
            questsReadyBlock.SetActive(false);

            if (PlayFabQuestsCtrl.Instance.InGameQuestsInfo?.quests == null)
            {
                selfButton.interactable = false;
                return;
            }

            bool canSwap = PlayFabUserInfoCtrl.currentLevel >= PlayFabQuestsCtrl.Instance.LevelToActivateQuests;
            
            selfButton.interactable = canSwap;
            
            // The warning shows when the quest count exceeds the seen count, for example 4 quests
            // against a saved 3.
            if (lastQuestsCount < PlayFabQuestsCtrl.Instance.InGameQuestsInfo.quests.Length)
            {
                questWarningBlock.SetActive(true);
            }
            
            int completedQuestsCount = 0;
            foreach (var quest in PlayFabQuestsCtrl.Instance.InGameQuestsInfo?.quests)
            {
                if (quest.IsFinished())
                {
                    completedQuestsCount++;
                }
            }

            questsReadyBlock.SetActive(completedQuestsCount > 0);

            questsReadCountText.text = completedQuestsCount.ToString();
        }

        /// <summary>
        /// Returns without opening when there is no quest list. If the quests tutorial exists, all
        /// tutorials are stopped. If it is not completed, it moves from ReadNewQuestInfo to
        /// ReadReplaceQuestInfo, and from any other step to ReadNewQuestInfo.
        /// </summary>
        public void OpenQuestPanel()
        {
            if (PlayFabQuestsCtrl.Instance.InGameQuestsInfo?.quests == null)
            {
                return;
            }

            DynamicTutorial dynamicTutorial = DynamicTutorialsController.Instance.GetTutorialByType(DynamicTutorialType.PassQuestsTutorial);
            if (dynamicTutorial != null)
            {
                DynamicTutorialsController.Instance.StopAllTutorials();
                if (!dynamicTutorial.StateInfo.isCompleted)
                {
                    if (dynamicTutorial.StateInfo.currentStepId == DynamicTutorialStepType.ReadNewQuestInfo.ToString())
                    {
                        DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(DynamicTutorialType.PassQuestsTutorial, DynamicTutorialStepType.ReadReplaceQuestInfo);
                    }
                    else
                    {
                        DynamicTutorialsController.Instance.RaiseSpecificTutorialStep(DynamicTutorialType.PassQuestsTutorial, DynamicTutorialStepType.ReadNewQuestInfo);
                    }
                }
            }

            questPanel.Activate();
            // Saves the unchanged seen count. The count itself is updated only when the panel
            // closes.
            PlayerPrefs.SetInt(LastQuestsCount, lastQuestsCount);
        }

        /// <summary>
        /// Subscribed to QuestsPanel.OnPanelClosed, which Close raises before deactivating the
        /// panel. Recording the current count before refreshing is what clears the warning mark.
        /// </summary>
        private void OnQuestsPanelClosed()
        {
            DynamicTutorialsController.Instance.FinishTutorial(DynamicTutorialType.PassQuestsTutorial);
            lastQuestsCount = PlayFabQuestsCtrl.Instance.InGameQuestsInfo.quests.Length;
            PlayerPrefs.SetInt(LastQuestsCount, lastQuestsCount);
            OnQuestsGetted();
        }

        private void OnDestroy()
        {
            PlayFabQuestsCtrl.Instance.OnQuestsGetted -= OnQuestsGetted;
        }
    }
}
