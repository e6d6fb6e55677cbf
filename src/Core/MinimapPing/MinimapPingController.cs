/*
 * Shows a panel of minimap ping buttons, sends the chosen ping to the server and marks received
 * pings on the minimap. Awake hooks each element's click and hides it, and ChangeState toggles the
 * panel sprite and the elements' visibility together. A click closes the panel and sends the
 * element's list index as the ping id. The static ShowPing turns a received index back into an
 * element of the same list.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.MiniMap.ActionArea;
using static Core.Client;
using Core.GameLogic.InGameMessages;
using Core.Shared.GameLogic.Aspects.ControlAspects;
using Scripts;
using UnityEngine;
using UnityEngine.UI;

namespace Core.MinimapPing
{
    public class MinimapPingController : MonoBehaviour
    {
        [SerializeField]private UIMiniMapActionIcon actionIcon; 

        [SerializeField]private Sprite activeSprite;
        [SerializeField]private Sprite inactiveSprite;
        private Image selfImage;
        
        /// <summary>
        /// Set in Awake and cleared in OnDestroy so the static ShowPing can reach the live panel;
        /// ShowPing does nothing while it is null.
        /// </summary>
        private static MinimapPingController instance;
        private bool isActive;
        [SerializeField]private List<UIPingElement> pingElements = new List<UIPingElement>();

        private const float ShowDelay = 1f;

        private void Awake()
        {
            instance = this;
            foreach (var element in pingElements)
            {
                element.OnClick += OnClickElement;
                element.gameObject.SetActive(false);
            }

            selfImage = GetComponent<Image>();
        }

        private void OnDestroy()
        {
            instance = null;
        }

        public void ChangeState()
        {
            isActive = !isActive;
            if(selfImage != null)
                selfImage.sprite = isActive ? activeSprite : inactiveSprite;

            foreach (var element in pingElements)
            {
                element.gameObject.SetActive(isActive);
            }
        }

        private void OnClickElement(UIPingElement uiPingElement)
        {
            // The element's position in pingElements is the id sent out, and ShowPing reads that
            // index back from this list, so reordering the list changes which element a ping
            // points to.
            int index = pingElements.IndexOf(uiPingElement);
            // Toggling here closes the open panel once a ping is chosen.
            ChangeState();
            var player = Client.Game.Data.Users.GetCurrent().InGameUserModel.GetUserObject();
            if (player != null)
            {
                MapPingMessage message = new MapPingMessage();
                message.Initialize((byte)index, Client.Game.Data.Users.GetCurrent().InGameUserModel.Team);
                player.GetActiveAspect<IInGameMessagesControlAspect>().TransferMessageToServer(message);
            }
        }

        public static void ShowPing(int index)
        {
            if (instance == null || instance.pingElements.Count <= index)
                return;
            instance.actionIcon.Show(instance.pingElements[index].transform, instance.pingElements[index].IsNeedToAttack());

        }
    }
}
