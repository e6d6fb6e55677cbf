/*
 * Forwards NGUI click, drag and press callbacks on this object to eventReceiver through
 * SendMessage, as NGUIOnClick, NGUIOnDrag and NGUIOnPress. Each payload carries this dispatcher's
 * eventID and its own GameObject. A static counter, shared by all dispatchers, tracks how many
 * presses are currently down.
 */
using UnityEngine;

namespace Assets.Scripts.UI.NGUI.HUD
{
    public class NGUIEventDispatcher : MonoBehaviour
    {
        public enum Events
        {
            HUD_SwitchGun = 0,
            HUD_Ok = 1,

            HUD_Num
        }

        public struct EventInfo
        {
            public Vector2 delta;
            public Events eventID;
            public bool pressed;
            public GameObject buttonObj;
        }

        public Events eventID = Events.HUD_SwitchGun;
        public GameObject eventReceiver;

        /// <summary>
        /// One struct per dispatcher is reused for every event, so any field an event does not set
        /// keeps its previous value. For example, a click still carries the delta of the last drag.
        /// </summary>
        private EventInfo eventInfo;

        void OnClick()
        { 
            eventInfo.eventID = this.eventID;

            eventInfo.buttonObj = this.gameObject;

            // eventReceiver must be assigned; when it is null, this line throws before anything is
            // sent.
            eventReceiver.SendMessage("NGUIOnClick", eventInfo);
        }

        private void OnDrag(Vector2 delta)
        {
            eventInfo.delta = delta;
            eventInfo.eventID = this.eventID;

            eventInfo.buttonObj = this.gameObject;

            eventReceiver.SendMessage("NGUIOnDrag", eventInfo);
        }

        /// <summary>
        /// Incremented on every press-down and decremented on every release by any dispatcher, so a
        /// matched press and release return it to zero.
        /// </summary>
        private static int smthPressed = 0;

        public static bool IsSmthPressed()
        {
            return smthPressed != 0;
        }

        private void OnPress(bool isDown)
        {
            if (isDown)
                smthPressed++;
            else
                smthPressed--;

            eventInfo.eventID = this.eventID;

            eventInfo.pressed = isDown;

            eventInfo.buttonObj = this.gameObject;

            eventReceiver.SendMessage("NGUIOnPress", eventInfo);
        }
    }
}
