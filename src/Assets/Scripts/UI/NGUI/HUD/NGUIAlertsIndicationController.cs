/*
 * Declares a struct that pairs an alert's owner object with the picture object showing it.
 */
namespace Assets.Scripts.UI.NGUI.HUD
{
    
    using UnityEngine;

    public class NGUIAlertsIndicationController
    {
        public struct AlertInfo
        {
            public GameObject alertOwner;
            public GameObject alertPic;
        }
    }
}
