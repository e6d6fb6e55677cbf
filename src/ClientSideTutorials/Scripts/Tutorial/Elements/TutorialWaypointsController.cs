/*
 * Exposes the inspector-assigned list of starting waypoints through a static Instance set in
 * Awake, so other tutorial code can reach it without a scene lookup.
 */
namespace ClientSideTutorials.Scripts.Tutorial.Elements
{
    using System.Collections.Generic;
    using Core.Shared.GameLogic.Waypoints;
    using UnityEngine;

    public class TutorialWaypointsController : MonoBehaviour
    {
        [SerializeField] public List<WaypointMono> StartWayPoints;
        public static TutorialWaypointsController Instance { get; private set; }

        private void Awake()
        {
            Instance = this;
        }
    }
}
