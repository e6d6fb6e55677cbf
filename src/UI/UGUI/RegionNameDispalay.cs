/*
 * Shows the current region name in this object's Text and updates it when the region controller
 * reports a region. If the object has no Text, Start stops before subscribing. An empty region is
 * shown as "-". OnDestroy unsubscribes the handler.
 */
using System;
using JetBrains.Annotations;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class RegionNameDispalay : UnityEngine.MonoBehaviour
    {
        private Text label;

        [UsedImplicitly]
        private void Start()
        {
            label = GetComponent<Text>();
            if(label == null)
            {
                return;
            }

            label.text = Core.Client.RegionInfoController.CurrentRegion;
            // Only the empty string is replaced with "-".
            if (label.text == String.Empty)
            {
                label.text = "-";
            }

            Core.Client.RegionInfoController.OnRegionGetted += OnRegionGetted;

        }

        /// <summary>
        /// Region updates are shown exactly as given, with no "-" substitution.
        /// </summary>
        private void OnRegionGetted(string regionId)
        {
            label.text = regionId;
        }

        private void OnDestroy()
        {
            Core.Client.RegionInfoController.OnRegionGetted -= OnRegionGetted;
        }        
    }
}
