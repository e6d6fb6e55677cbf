/*
 * Keeps one sell button anchored over one sellable object. Show switches the tracked object,
 * subscribes to its destruction, and places and shows the button. Update repositions the button
 * every frame through a CanvasPositioningHelper. Destruction of the object, or HideSellButton,
 * deactivates the button and stops the tracking.
 */
using System;
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Towers;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.GameLogic.UI
{
    public class SellObjectManager
    {
        /// <summary>
        /// Null while no object is tracked.
        /// </summary>
        private IGameObject sellableGameObject;
        private CanvasPositioningHelper canvasPositioningHelper;
        private Canvas parentCanvas;
        private readonly UISellObjectButton sellObjectButton;

        public SellObjectManager(Canvas parentCanvas, UISellObjectButton sellObjectButton)
        {
            this.parentCanvas = parentCanvas;
            this.sellObjectButton = sellObjectButton;
            canvasPositioningHelper = new CanvasPositioningHelper(parentCanvas);
        }
        
        public void HideSellButton()
        {
            // Reuses the destroy handler so hiding and destruction share one cleanup; does nothing
            // when nothing is tracked.
            if (sellableGameObject != null) 
                OnSellableObjectDestroy(sellableGameObject);
        }

        public void Show(IGameObject gameObject, int sellPrice, Action sellAction)
        {
            // Unsubscribing from the previous object stops its later destruction from hiding the
            // button that now belongs to the new one.
            if (sellableGameObject != null) 
                sellableGameObject.OnDestroy -= OnSellableObjectDestroy;
            
            sellableGameObject = gameObject;
            sellableGameObject.OnDestroy += OnSellableObjectDestroy;
            
            // The helper is reset with the object's world position before the first placement.
            canvasPositioningHelper.ResetStartPosition(sellableGameObject.transform.position);
            TryUpdateSellButtonPosition();
            sellObjectButton.Show(sellPrice, sellAction);
        }

        private void OnSellableObjectDestroy(IGameObject gameObject)
        {
            // The handler removes itself, so one object can't trigger it twice.
            gameObject.OnDestroy -= OnSellableObjectDestroy;
            sellObjectButton.gameObject.SetActive(false);
            sellableGameObject = null;
        }

        public void Update() => TryUpdateSellButtonPosition();
        
        private void TryUpdateSellButtonPosition()
        {
            // Skips when nothing is tracked or the object is destroyed, leaving the button where
            // it was.
            if (sellableGameObject == null || sellableGameObject.IsDestroyed)
                return;

            sellObjectButton.RectTransform.anchoredPosition =
                canvasPositioningHelper.GetCanvasAnchorPosition(sellableGameObject.transform.position);
        }
    }
}
