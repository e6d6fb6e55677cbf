/*
 * Shows team-coloured waypoints that advance as the local player's team captures points. It waits
 * for a player object to be added, reads the current user's team, colours and hides every
 * waypoint, and subscribes to each capturable point's capture, loss and lock events. Each
 * recalculation counts captured points owned by that team and shows waypoints according to the
 * count.
 */
using Core.Shared.GameLogic.Aspects.CaptureAspects;
using Core.Shared.GameLogic.Data;
using Shared.Core.Groups;
using UnityEngine;

namespace Core.Visual
{
    public class WayPointsController : MonoBehaviour
    {
        [SerializeField] 
        private GameObject[] waypoints;
        [SerializeField]
        private Color[] colors;
        
        private bool isInitialized;
        private Team userTeam;

        private void Awake()
        {
            // Stays subscribed until a player object is added while a current user exists; after
            // that the handler removes itself.
            Client.Game.Data.ModeData.ObjectsContainer.OnGameObjectAdded += InitializeWayPointsController;
        }

        private void InitializeWayPointsController(Shared.GameLogic.GameObjects.INetworkGameObject networkGameObject)
        {
            if (!networkGameObject.GetGroups.Contains(ObjectGroup.Player)) return;
        
            UserInfo user = Client.Game.Data.Users.GetCurrent();
            if (null == user) return;
            userTeam = user.InGameUserModel.Team;
        
            isInitialized = true;
            Initialize();
            Client.Game.Data.ModeData.ObjectsContainer.OnGameObjectAdded -= InitializeWayPointsController;
        }

        private void Initialize()
        {
            // For Team1 the whole waypoint set is turned 180 degrees about the Y axis.
            if (userTeam.Equals(Team.Team1))
                transform.localEulerAngles = new Vector3(0,180,0);
            
            isInitialized = true;
            foreach (GameObject i in waypoints)
            {
                // Team0 uses colors[0] and any other team colors[1], so the array needs two
                // entries. Accessing .material gives each renderer its own material copy.
                i.GetComponent<MeshRenderer>().material.SetColor("_Color", colors[userTeam.Equals(Team.Team0)?0:1]);
                i.SetActive(false);
            }
            
            foreach (CapturablePointAspect aspect in Client.Game.Data.ModeData.CapturablePointsAspects)
            {
                aspect.OnCaptured += RecalculateWayPoints;
                aspect.OnLoosed += RecalculateWayPoints;
                aspect.OnLockStateChanged += RecalculateWayPoints;
            }
            
            // Initial pass; the team argument is ignored because counting uses the stored
            // userTeam.
            RecalculateWayPoints(userTeam);

            // Disables only this component; the event subscriptions above stay active.
            enabled = false;
        }

        /// <summary>
        /// Shows waypoints 0 to lastPointIndex, skipping indexes past the array, hides the rest,
        /// and hides waypoint 0 once anything is captured. E.g. with 4 waypoints and 2 captures, 1
        /// and 2 show while 0 and 3 are hidden; with 0 captures only 0 shows.
        /// </summary>
        private void ActivatePoints(int lastPointIndex)
        {
            for (int i = 0; i <= lastPointIndex; i++)
            {
                if (i >= waypoints.Length) continue;
                waypoints[i].SetActive(true);
            }

            for (int i = lastPointIndex + 1; i < waypoints.Length; i++)
                waypoints[i].SetActive(false);

            if (lastPointIndex > 0)
                waypoints[0].SetActive(false);
        }
        
        /// <summary>
        /// Adapter matching the capture and loss event signature; its arguments are ignored.
        /// </summary>
        private void RecalculateWayPoints(Team team, ICapturableAspect capturableAspect)
        {
            RecalculateWayPoints(team);
        }
        
        private void RecalculateWayPoints(Team team)
        {
            int teamPointsCaptured = 0;
            foreach (CapturablePointAspect aspect in Client.Game.Data.ModeData.CapturablePointsAspects)
            {
                if (!aspect.IsCaptured) continue;
                if (aspect.PointTeam.Equals(userTeam)) teamPointsCaptured++;
            }

            ActivatePoints(teamPointsCaptured);
        }

        /// <summary>
        /// Adapter for lock-state events; the state is ignored and the stored team is used.
        /// </summary>
        private void RecalculateWayPoints(bool state)
        {
            RecalculateWayPoints(userTeam);
        }
    }
}
