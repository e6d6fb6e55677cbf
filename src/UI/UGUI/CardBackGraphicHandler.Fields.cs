using UnityEngine;

namespace UI.UGUI
{
    public partial class CardBackGraphicHandler
    {
        /// <summary>
        /// Local scale the card back takes on Start.
        /// </summary>
        [SerializeField]
        private Vector3 scale;
    }
}
