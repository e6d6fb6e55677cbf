/*
 * Offers a miner for purchase as a popup window managed through IManageableWindow. It asks to be
 * shown only if the popup has not been shown before and the player has reached fromLevelCheck.
 * ShowWindow closes again at once when an active miner already exists or there is no popup offer.
 * Otherwise it adds a card from minerPrefab whose close action hides the window. Buying a new
 * miner closes the window, and a miner refresh reconfigures the card with the current discount.
 */
using System;
using SolleTia.BackEnd;
using UnityEngine;

namespace UI.UGUI
{
    public class MinerPopupWindow : MonoBehaviour, IManageableWindow
    {
        [SerializeField] private GameObject minerPrefab;
        [SerializeField] private GameObject minerInfoContainer;
        [Header("Manageable Window settings")] [SerializeField]
        protected string windowId;

        [SerializeField] protected WindowShowMoment showMoment;
        [SerializeField] protected int windowPriority;
        [SerializeField] protected int maxWindowsStackSizeToShow;
        protected Action<IManageableWindow> onWindowClose;

        [SerializeField] private int fromLevelCheck = 3;

        public string WindowId => windowId;
        public WindowShowMoment ShowMoment => showMoment;
        public int WindowPriority => windowPriority;
        public int MaxWindowsStackSizeToShow => maxWindowsStackSizeToShow;

        public Action<IManageableWindow> OnWindowClose
        {
            get => onWindowClose;
            set => onWindowClose = value;
        }

        /// <summary>
        /// currentLevel is offset by one here. With the default fromLevelCheck of 3, a currentLevel
        /// of 2 already qualifies.
        /// </summary>
        public WindowShowState ShowState =>
            (!PlayFabMinerCtrl.PopupShowed &&
             PlayFabUserInfoCtrl.currentLevel + 1 >= fromLevelCheck)
                ? WindowShowState.Show
                : WindowShowState.DontShow;

        private MinerUIInfo savedMinerUIInfo;
        private MinerUIHandler savedMinerUIHandler;

        public void ShowWindow()
        {
            // The object is activated before the checks. The early exits therefore go through
            // HideWindow, which deactivates it again and reports the close.
            gameObject.SetActive(true);
            
            if (PlayFabMinerCtrl.ActiveMinerExist())
            {
                HideWindow();
                return;
            }

            var minerUiInfo = PlayFabMinerCtrl.GetMinerInfoForPopup();

            if (minerUiInfo == null)
            {
                HideWindow();
                return;
            }

            savedMinerUIInfo = minerUiInfo;
            
            var minerContainer = UIHelper.AddChild(minerInfoContainer, minerPrefab);
            var minerUIHandler = minerContainer.GetComponent<MinerUIHandler>();
            if (minerUIHandler)
            {
                minerUIHandler.ConfigureMinerUI(minerUiInfo);
                minerUIHandler.SetActionOnCloseMiner(HideWindow);
            }

            savedMinerUIHandler = minerUIHandler;
        }

        public void HideWindow()
        {
            gameObject.SetActive(false);
            onWindowClose?.Invoke(this);
        }

        #region Unity methods

        private void Awake()
        {
            #region  OnMinerBought

            PlayFabMinerCtrl.OnBuyNewMiner += PurchaserOnOnPurchaseActionCallback;
            PlayFabMinerCtrl.OnMinersInfoRefresh += OnMinersInfoRefresh;

            #endregion
        }

        private void OnMinersInfoRefresh()
        {
            // A non-null handler means ShowWindow got past both early exits, so savedMinerUIInfo
            // is also set.
            if (savedMinerUIHandler != null)
            {
                savedMinerUIInfo.DiscountMiner = PlayFabMinerCtrl.DiscountMiner;
                savedMinerUIHandler.ConfigureMinerUI(savedMinerUIInfo);
            }
        }

        private void PurchaserOnOnPurchaseActionCallback()
        {
            HideWindow();
        }

        private void OnDestroy()
        {
            PlayFabMinerCtrl.OnBuyNewMiner -= PurchaserOnOnPurchaseActionCallback;
            PlayFabMinerCtrl.OnMinersInfoRefresh -= OnMinersInfoRefresh;
        }

        #endregion
    }
}
