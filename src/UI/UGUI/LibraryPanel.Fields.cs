using UnityEngine;

namespace UI.UGUI
{
    public partial class LibraryPanel
    {
        /// <summary>
        /// Scales of the selected tab button and of the others.
        /// </summary>
        [SerializeField]
        private Vector3 selectScale = Vector3.one;

        [SerializeField]
        private Vector3 deselectScale = Vector3.one;
    }
}
