/*
 * Builds the row of capture-point markers when the component starts. It discards any markers it
 * holds, creates one marker per capturable point in the mode data, and links each marker to its
 * neighbours. For players not on Team0, the point order is reversed before creation.
 */
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Shared.GameLogic.Aspects.CaptureAspects;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.UI.Progress
{
    public class UICapturePointsProgress : MonoBehaviour
    {
        [SerializeField]
        protected GameObject markerPrefab;

        protected List<CapturablePointAspect> points = new List<CapturablePointAspect>();
        protected List<GameObject> markers = new List<GameObject>();

        protected void Start()
        {
            DestroyMarkers();
            CreateMarkers();
        }

        private void DestroyMarkers()
        {
            points.Clear();
            foreach (var marker in markers)
            {
                Destroy(marker);
            }
            markers.Clear();
        }

        private void CreateMarkers()
        {
            points = Core.Client.Game.Data.ModeData.CapturablePointsAspects.ToList();
            if (Core.Client.Game.Data.Users.GetCurrent().InGameUserModel.Team != Team.Team0)
            {
                points.Reverse();
            }
            // Holds the previously created marker. With points A, B, C the loop sets A.right = B,
            // B.left = A, B.right = C and C.left = B, leaving A without a left neighbour and C
            // without a right one.
            UICapturePointMarker firstMarker = null;
            for (var i = 0; i < points.Count; ++i)
            {
                var marker = Instantiate(markerPrefab, transform);
                markers.Add(marker);

                var uiMarker = marker.GetComponent<UICapturePointMarker>();
                uiMarker.Init(points[i]);

                if (firstMarker != null)
                {
                    firstMarker.rightMarker = uiMarker;
                    uiMarker.leftMarker = firstMarker;
                }
                firstMarker = uiMarker;
            }
        }
    }
}
