// Stand-in for the Unity UI module (UnityEngine.EventSystems.EventSystem): no raycaster renders here, so UI raycasts hit nothing.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Dispatches input to the UI. The stand-in has no screen and no raycasters.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        /// <summary>
        /// Raycasts into the scene with every raycaster; the list is cleared first. With no
        /// raycasters it stays empty.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
        }
    }
}
