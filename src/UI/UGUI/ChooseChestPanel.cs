/*
 * Shows a roulette of chest icons and lets the backend pick the reward. ShowWindow clears earlier
 * results and calls OnChoose after one second. OnChoose requests a chest token and spins the
 * roulette. The callback stops the roulette on the granted chest, or shows the error window if the
 * grant fails. When the stop animation ends, OnCloseButton hands the chest and its granted items
 * to OpenChestPanel, which opens it automatically. The window manager is only told the window
 * closed once OpenChestPanel itself closes. Through IManageableWindow, the panel reports itself
 * active only while the chest drop info has a drop chance.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Core;
using Core.Metrica;
using static Core.SharedSingletons;
using JetBrains.Annotations;
using SolleTia.BackEnd;
using SolleTia.BackEnd.Chests;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;
using Debug = Core.Debug;

namespace UI.UGUI
{
    public class ChooseChestPanel : MonoBehaviour, IManageableWindow
    {
        /// <summary>
        /// Roulette order. Ids repeat, so one id can appear more than once on the wheel.
        /// </summary>
        static readonly string[] chestsList = new string[]
        {
            "Chest_AllIn-Common",
            "Chest_AllIn-Rare",
            "Chest_AllIn-Common",
            "Chest_AllIn-Epic",
            "Chest_AllIn-Common",
            "Chest_AllIn-Common",
            "Chest_AllIn-Common",
            "Chest_AllIn-Rare",
        };

        /// <summary>
        /// Maps each chest id to the roulette object for that id. Because chestsList repeats ids,
        /// the last copy wins: the Common entry at index 6, Rare at 7 and Epic at 3, giving three
        /// keys for eight elements.
        /// </summary>
        private Dictionary<string, GameObject> createdChests = new Dictionary<string, GameObject>();

        [SerializeField]
        protected RouletteGrid chestsRoulete;
        [SerializeField]
        protected GameObject chooseBth;
        [SerializeField]
        protected GameObject closeBtn;
        [SerializeField]
        protected Transform finalAnimationChestAnchor;
        [SerializeField]
        protected Color lbelColorActive;
        [SerializeField]
        protected Color lbelColorNotActive;
        
        [Header("Manageable Window settings")]
        [SerializeField]
        protected string windowId;
        [SerializeField]
        protected WindowShowMoment showMoment;
        [SerializeField]
        protected int windowPriority;
        [SerializeField]
        protected int maxWindowsStackSizeToShow;
        
        protected Action<IManageableWindow> onWindowClose;

        /// <summary>
        /// Always starts the close animation and hides the error window. The chest is handed to
        /// OpenChestPanel only if the grant succeeded and stored both chestId and grantedItems.
        /// </summary>
        public void OnCloseButton()
        {
            GetComponent<Animator>().SetBool("Close", true);

            errorWindow.gameObject.SetActive(false);
            if(chestId != null && grantedItems != null)
            {
                closeBtn.SetActive(false);
                var window = WindowManager.GetWindow<OpenChestPanel>();
                window.OnPanelClose += OnOpenChestPanelClose;
                window.gameObject.SetActive(true);
                // Uses the granted catalog id as both the chest id and the catalog id.
                window.ShowChest(chestId, chestId);
                window.FillCards(grantedItems);
                PlayFabUserInfoCtrl.UpdateUserInfo(null, true, true);

                PlayFabInventoryCtrl.UpdateInventory(null);

                // Opens the chest by itself after a 1.5-second delay.
                SharedSingletons.CoroutinesController.StartSimpleTimeOffsetCoroutine(() => { window.TapOnChest(); }, 1.5f);
            }
        }
        
        private void OnOpenChestPanelClose()
        {
            // Unsubscribes first so that later uses of OpenChestPanel don't call back into this
            // window.
            WindowManager.GetWindow<OpenChestPanel>().OnPanelClose -= OnOpenChestPanelClose;
            onWindowClose?.Invoke(this);
            TutorialManager.ProcessTutorials();
        }

        public void OnClose()
        {
            gameObject.SetActive(false);
        }

        public void OnChoose()
        {
            chooseBth.SetActive(false);
            closeBtn.SetActive(false);
            
            // The request starts before the roulette spins. The spin keeps going until the
            // callback calls StopAtElement.
            PlayFabChestsCtrl.GrantChestToken(ChooseChestTokenCallBack);

            chestsRoulete.StartMove();
            chestsRoulete.DecelerationTo(0.95f);
        }

        void ChooseChestTokenCallBack(bool result, string catalogItemId, List<ItemInstance> grantedItems)
        {
            if (finalAnimationObject != null)
            {
                Destroy(finalAnimationObject);
            }

            // Any failure, or an empty catalog id, shows the error window and leaves chestId null,
            // so OnCloseButton won't open anything.
            if (result && !String.IsNullOrEmpty(catalogItemId))
            {
                if (createdChests.ContainsKey(catalogItemId))
                    chestsRoulete.StopAtElement(createdChests[catalogItemId], OnChooseAnimEnded);
                else
                {
                    Debug.LogErrorUI($"сундукама такого нет в списке! {catalogItemId}");
                    // An id that is not on the wheel is logged, and the wheel still stops on the
                    // first mapped element.
                    chestsRoulete.StopAtElement(createdChests.First().Value, OnChooseAnimEnded);
                }

                chestId = catalogItemId;
                this.grantedItems = grantedItems;
                
                // Reports the grant in the BATTLE currency category as soon as it arrives, before
                // the animation ends.
                OpenChestPanel.BaseReceiveChestInfo(catalogItemId, grantedItems, Metrica.CurrencyCategory.BATTLE);
            }
            else
            {
                errorWindow.gameObject.SetActive(true);
            }
        }

        private void OnChooseAnimEnded()
        {
            chooseBth.SetActive(false);
            OnCloseButton();
        }

        [UsedImplicitly]
        void OnEnable()
        {
            // Rebuilds the wheel each time the panel is enabled, so catalog changes are picked up
            // and items don't pile up.
            createdChests.Clear();
            chestsRoulete.Clear();
            for (int i = 0; i < chestsList.Length; ++i)
            {
                var catalogItem = PlayFabCatalogsCtrl.FindCatalogItem(chestsList[i]);
                
                var obj = catalogItem != null ? 
                    UIFactory.CreateItem(catalogItem, chestsRoulete.RootTransform.gameObject, UIFactory.GraphicType.SimpleSprite) : 
                    UIFactory.CreateItem(chestsList[i], chestsRoulete.RootTransform.gameObject);
                
                // Ids that produce no object are skipped, so they are neither on the wheel nor in
                // createdChests.
                if (obj)
                {
                    chestsRoulete.AddElement(obj);
                    createdChests[chestsList[i]] = obj;
                    obj.transform.localScale = new Vector3(0.5f, 0.5f, 1);
                }
            }
        }

        
        public string WindowId => windowId;

        public WindowShowState ShowState
        {
            get
            {
                // Asks for fresh drop info before reading it, when a refresh handler has been set.
                PlayFabChestDropCtrl.RefreshChestDropInfo?.Invoke();
                var result = PlayFabChestDropCtrl.DropInfo.HasDropChance ? WindowShowState.Active : WindowShowState.NotActive;
                return result;
            }
        }

        public WindowShowMoment ShowMoment => showMoment;

        public int WindowPriority => windowPriority;

        public int MaxWindowsStackSizeToShow => maxWindowsStackSizeToShow;

        public Action<IManageableWindow> OnWindowClose
        {
            get => onWindowClose;
            set => onWindowClose = value;
        }

        public void ShowWindow()
        {
            // Clears the last result so OnCloseButton can't reopen a chest from an earlier
            // showing.
            chestId = null;
            grantedItems = null;
        
            gameObject.SetActive(true);
            chooseBth.SetActive(false);
            closeBtn.SetActive(false);
            GetComponent<Animator>().SetBool("Close", false);
        
            // The choice starts by itself, so both buttons stay hidden for the whole sequence.
            SharedSingletons.CoroutinesController.StartSimpleTimeOffsetCoroutine(OnChoose, 1f);
        }

        public void HideWindow()
        {}
        
        private const string EMPT_CHEST = "Chest-Empty";
        
        private GameObject finalAnimationObject;
        private string chestId;
        
        [SerializeField]
        private GameObject errorWindow;
        
        private List<ItemInstance> grantedItems;
    }
} // namespace UI.UGUI
