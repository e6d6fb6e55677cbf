/*
 * Shows one miner's info card as a window managed through IManageableWindow, and asks to appear
 * only while an active miner has its next part ready. ShowWindow asks PlayFabMinerCtrl to show the
 * active miner. ShowMinerInfo builds a fresh card from minerPrefab and keeps both the info and the
 * card's handler. Handlers subscribed in Awake and removed in OnDestroy keep the shown card up to
 * date: a miner refresh copies in the discount flag, an inventory update fetches the info again,
 * and purchase-module initialization refreshes the price.
 */
using System;
using Network.Purchases;
using SolleTia.BackEnd;
using UnityEngine;

namespace UI.UGUI
{
    public class MinerInfoPanel : MonoBehaviour, IManageableWindow
    {
        [SerializeField] private GameObject minerPrefab;
        [SerializeField] private GameObject minerInfoContainer;
        [SerializeField] private GameObject content;
        [SerializeField] private GameObject closeButton;
        [Header("Manageable Window settings")] [SerializeField]
        protected string windowId;

        [SerializeField] protected WindowShowMoment showMoment;
        [SerializeField] protected int windowPriority;
        [SerializeField] protected int maxWindowsStackSizeToShow;
        protected Action<IManageableWindow> onWindowClose;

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
        /// Evaluated on every read. Returns Show only when an active miner exists and its next part
        /// is ready.
        /// </summary>
        public WindowShowState ShowState =>
            (PlayFabMinerCtrl.ActiveMinerExist() && PlayFabMinerCtrl.GetActiveMinerInfo().IsNextPartReady())
                ? WindowShowState.Show
                : WindowShowState.DontShow;

        /// <summary>
        /// Null until ShowMinerInfo succeeds. Each event handler below returns early while it is
        /// null.
        /// </summary>
        private MinerUIInfo showedMinerInfo = null;
        private MinerUIHandler showedMinerUIHandler;

        public void ShowWindow()
        {
            PlayFabMinerCtrl.ShowActiveMinerInfo();
        }

        public void HideWindow()
        {
            ClosePanel();
        }


        public void ShowMinerInfo(MinerUIInfo minerUIInfo, Action callback = null)
        {
            // A null info leaves the panel, and any card already shown, unchanged.
            if (minerUIInfo == null)
            {
                return;
            }

            showedMinerInfo = minerUIInfo;
            // Old cards are destroyed first, so the container holds only the card being built.
            minerInfoContainer.DestroyAllChilds();
            content.SetActive(true);
            var minerContainer = UIHelper.AddChild(minerInfoContainer, minerPrefab);
            showedMinerUIHandler = minerContainer.GetComponent<MinerUIHandler>();

            // The discount flag is copied from PlayFabMinerCtrl into the info before the card is
            // configured.
            minerUIInfo.DiscountMiner = PlayFabMinerCtrl.DiscountMiner;
            showedMinerUIHandler.ConfigureMinerUI(minerUIInfo);
            // Closing from the card first hides the panel and notifies the window manager, and
            // then runs the caller's callback, if one was given.
            Action closeAction = () =>
            {
                ClosePanel();
                callback?.Invoke();
            };

            showedMinerUIHandler.SetActionOnCloseMiner(closeAction);
        }

        public void ClosePanel()
        {
            content.SetActive(false);
            // Invoked on every close, so the window manager hears about closes started by the card
            // as well as those started by HideWindow.
            onWindowClose?.Invoke(this);
        }

        #region Unity methods

        private void Awake()
        {
            content.SetActive(false);
            #region  OnMinerBought

            // Subscribed in Awake, so these handlers run even while content is hidden. OnDestroy
            // removes the same three handlers.
            PurchaseModule.OnInitializeCallback += PurchaserOnOnInitializeCallback;
            PlayFabInventoryCtrl.onUpdateInventory += OnUpdateInventory;
            PlayFabMinerCtrl.OnMinersInfoRefresh += OnMinersInfoRefresh;

            #endregion
        }

        private void OnMinersInfoRefresh()
        {
            if (showedMinerInfo == null)
            {
                return;
            }

            showedMinerInfo.DiscountMiner = PlayFabMinerCtrl.DiscountMiner;
            showedMinerUIHandler.ConfigureMinerUI(showedMinerInfo);
        }

        private void OnDestroy()
        {
            PurchaseModule.OnInitializeCallback -= PurchaserOnOnInitializeCallback;
            PlayFabInventoryCtrl.onUpdateInventory -= OnUpdateInventory;
            PlayFabMinerCtrl.OnMinersInfoRefresh -= OnMinersInfoRefresh;
        }

        private void OnUpdateInventory()
        {
            if (showedMinerInfo == null)
            {
                return;
            }

            // Fetches the info again by the shown miner's Id and view mode. If the lookup returns
            // null, the old info and card stay as they are.
            var newMinerInfo =
                PlayFabMinerCtrl.GetMinerUIInfo(showedMinerInfo.Id, showedMinerInfo.MinerViewMode);
            if (newMinerInfo != null)
            {
                showedMinerInfo = newMinerInfo;
                newMinerInfo.DiscountMiner = PlayFabMinerCtrl.DiscountMiner;
                showedMinerUIHandler?.ConfigureMinerUI(newMinerInfo);
            }
        }

        private void PurchaserOnOnInitializeCallback()
        {
            if (showedMinerInfo != null)
            {
                showedMinerUIHandler.RefreshMinerPrice();
            }
        }

        #endregion
    }
}
