/*
 * Receives pointer down and up events on the game layer and passes the touched state first to
 * TouchCtrl and then to the tower building manager. A press also hides the sell button when the
 * game, its UI and its sell manager all exist.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using Assets.Scripts.UI.Towers;

namespace Assets.Scripts.UI.Common
{
    public class UITouchManager : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField]
        [UsedImplicitly]
        private UITowerBuildingManager buildTowersManager;

        public void OnPointerDown(PointerEventData eventData)
        {
            // Main control of the touches of the gamelayer
            TouchCtrl.TouchGameLayer (true);
            buildTowersManager.TouchedGameLayer(true);

            // Any link in this chain may be null, and then the sell button step is skipped.
            if(Core.Client.Game?.UI?.SellObjectManager != null)
                Core.Client.Game.UI.SellObjectManager.HideSellButton();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // Unity sends pointer up only to the object that received the matching pointer down,
            // so these calls stay paired with the ones above.
            TouchCtrl.TouchGameLayer (false);
            buildTowersManager.TouchedGameLayer(false);
        }
    }
}
