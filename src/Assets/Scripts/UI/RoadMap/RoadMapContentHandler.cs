/*
 * Keeps a list of line-part handlers supplied from outside. Each time the object is enabled, it
 * restores their animation progress and asks the nearest parent RoadMapFrontendPanel to restore
 * its scroll position. The list starts empty, so enabling it before InitWithRoadmapTileHandlers
 * restores no line parts.
 */
namespace Assets.Scripts.UI.RoadMap
{
    using System.Collections.Generic;
    using ResultScreen;
    using UnityEngine;

    public class RoadMapContentHandler : MonoBehaviour
    {
        protected List<RoadMapLinePartHandler> roadMapLinePartHandlers = new List<RoadMapLinePartHandler>();

        private void OnEnable()
        {
            foreach (var roadMapLinePartHandler in roadMapLinePartHandlers)
            {
                roadMapLinePartHandler.RestoreAnimationProgress();
            }

            var roadMapFrontendPanel = gameObject.GetComponentInParent<RoadMapFrontendPanel>();
            if (roadMapFrontendPanel != null)
            {
                roadMapFrontendPanel.RestoreScrollPosition();
            }
        }

        public void InitWithRoadmapTileHandlers(List<RoadMapLinePartHandler> handlers)
        {
            this.roadMapLinePartHandlers = handlers;
        }
    }
}
