/*
 * Updates the lobby's workshop button every LateUpdate. It is hidden during tutorials and not
 * interactable until the player reaches the workshop's unlock level. Otherwise it shows either a
 * ready indicator with a count or a countdown to the nearest finishing item. Awake hides both
 * indicators so nothing shows before the first update.
 */
using System;
using Core.Helpers;
using SolleTia.BackEnd;
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class WorkshopLobbyButton : MonoBehaviour
    {
        [SerializeField]
        
        private Text timerValue;
        
        [SerializeField]
        private GameObject readyIndicator;

        [SerializeField]
        private Text readyItemsCount;
        
        [SerializeField]
        private Button mainButton;

        public void OnClick()
        {
            WindowManager.GetWindow<WorkshopPanel>().ShowMainPanel(WorkshopShowOption.Chips);
        }

        private void Awake()
        {
            DisableAll();
        }

        private void LateUpdate()
        {
            if (TutorialManager.IsTutorialInProgress())
            {
                DisableAll();
                return;
            }
            
            // Unlocks once currentLevel reaches Settings.Enabled. With Enabled 5, level 4 gives 5
            // >= 5 and stays locked, while level 5 gives 5 >= 6 and unlocks.
            if (PlayFabWorkshopCtrl.Settings.Enabled >= PlayFabUserInfoCtrl.currentLevel + 1)
            {
                DisableAll();
              
                mainButton.InteractableSafe(false);
                return;
            }
            
            mainButton.InteractableSafe(true);
            UpdateButtonState();
        }

        private void UpdateButtonState()
        {
            if(PlayFabWorkshopCtrl.HasReadyItems())
            {
                // The count is written every frame, so it stays current while the indicator stays
                // visible.
                if (!readyIndicator.activeSelf)
                {
                    readyIndicator.SetActiveSafe(true);
                    timerValue.EnableSafe(false);
                }
                readyItemsCount.text = PlayFabWorkshopCtrl.ReadyItemsCount().ToString();
            }
            else
            {
                // Both indicators are cleared every frame, so only the code below decides what is
                // visible.
                DisableAll();
                    
                var nearestProducedItemInfo = WorkshopPanel.GetNearestProducedItemInfo();
                // Returns with everything hidden when there is no nearest item or it has no ready
                // time.
                if (nearestProducedItemInfo?.InProductionItemInfo.ReadyTime == null)
                {
                    return;
                }
                
                DateTime endProductionTime = nearestProducedItemInfo.InProductionItemInfo.ReadyTime.Value.ToDateTimeFromJavaMilliseconds();

                timerValue.EnableSafe(true);
                
                bool endOfProduction = PlayFabCtrl.ServerTime >= endProductionTime;
            
                if (!endOfProduction)
                {
                    TimeSpan timeRemaining = endProductionTime - PlayFabCtrl.ServerTime;
                    timerValue.text = StringFormatHelper.TimeSpanForGay(timeRemaining);
                }
                else
                {
                    // The time has passed but HasReadyItems does not report the item yet. The
                    // indicator shows, and readyItemsCount keeps its previous text.
                    readyIndicator.SetActiveSafe(true);
                    timerValue.EnableSafe(false);
                }
            }
        }

        private void DisableAll()
        {
            readyIndicator.SetActiveSafe(false);
            timerValue.EnableSafe(false);
        }
    }
}
