using UnityEngine;

namespace Assets.Scripts.UI.EventText
{
    public partial class UITextSettings
    {
        /// <summary>
        /// How far the text moves a second.
        /// </summary>
        public Vector3 speed;
    }

    public partial class UICritTextSettings
    {
        /// <summary>
        /// Each axis of the speed is picked between these two.
        /// </summary>
        public Vector3 speedStartRandomRange;
        public Vector3 speedEndRandomRange;
    }
}
