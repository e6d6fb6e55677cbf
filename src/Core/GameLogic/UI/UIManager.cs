/*
 * A scene component that registers itself as Client.Game.UI in Awake. It builds the slot elements
 * manager and a sell object manager from its serialized button and canvas, and forwards each
 * frame's Update to the sell manager.
 */
using Assets.Scripts.UI.Towers;
using Core.UI.SlotsElements;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.GameLogic.UI
{
    public class UiManager : MonoBehaviour
    {
        [UsedImplicitly]
        [SerializeField]
        private UISellObjectButton sellObjectButton;

        [UsedImplicitly]
        [SerializeField]
        private Canvas parentCanvas;

        public ISlotElementsManager SlotsElementsManager { get; private set; }
        public SellObjectManager SellObjectManager { get; private set; }

        // =================

        [UsedImplicitly]
        private void Awake()
        {
            Client.Game.UI = this;

            SlotsElementsManager = new SlotElementsManager();
            SellObjectManager = new SellObjectManager(parentCanvas, sellObjectButton);
        }

        /// <summary>
        /// Calls the button's own Hide instead of going through SellObjectManager.HideSellButton.
        /// </summary>
        public void HideSellButton() => sellObjectButton.Hide();
        
        public void Update() => SellObjectManager.Update();
    }
}
