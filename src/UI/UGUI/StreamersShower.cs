/*
 * Rebuilds the streamer list each time the object is enabled. When the news controller reports a
 * valid stream, it shows the panel, clears the grid and adds one StreamerUIHandler row per
 * streamer whose end is not yet past. Otherwise it hides the panel and leaves the grid unchanged.
 */
using SolleTia.BackEnd;
using UnityEngine;
using Assets.Scripts.UI.Common;

namespace UI.UGUI
{
    public class StreamersShower : MonoBehaviour
    {
        [SerializeField]
        public GameObject streamersGrid;
        [SerializeField]
        public GameObject streamerPrefab;
        [SerializeField]
        public GameObject panelObject;

        private void OnEnable()
        {
            ShowStreamers();
        }

        public void ShowStreamers()
        {
            if (PlayFabTitleNewsCtrl.HasSomeValidStream())
            {
                if (panelObject != null)
                    panelObject.SetActive(true);
            }
            else
            {
                if (panelObject != null)
                    panelObject.SetActive(false);

                return;
            }

            streamersGrid.DestroyAllChilds();

            foreach (var streamer in PlayFabTitleNewsCtrl.streamers)
            {
                // Compared with server time rather than the device clock; a streamer ending
                // exactly now, with zero seconds left, is still shown.
                if ((streamer.endDate - PlayFabCtrl.ServerTime).TotalSeconds < 0)
                    continue;

                var handlerGO = streamersGrid.AddChild(streamerPrefab);
                var streamerUIHandler = handlerGO.GetComponent<StreamerUIHandler>();
                streamerUIHandler.SetStreamer(streamer);
            }

            // Orders the new rows once all of them are added.
            streamersGrid.SortChilds();
        }
    }
}
