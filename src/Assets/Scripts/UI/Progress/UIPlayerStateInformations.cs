/*
 * Keeps a set of player state entries split into an ally grid and an enemy grid, judged against
 * the local player's team. Entries come from a pool, are created per respawn control and are
 * released by user id. A static Instance set in Awake lets other code reach the live manager.
 */
using System.Collections.Generic;
using Core.Shared.GameLogic.Aspects;
using Assets.Scripts.UI.Patterns;
using UnityEngine;

namespace Assets.Scripts.UI.Progress
{
    public class UIPlayerStateInformations : MonoBehaviour
    {
        [SerializeField]
        private RectTransform allyGrid;

        [SerializeField]
        private RectTransform enemyGrid;

        [SerializeField]
        private UIPlayerStateInformation playerStateInformationTemplate;

        public static UIPlayerStateInformations Instance;

        private MonoBehaviourPool<UIPlayerStateInformation> playerInformationsPool;

        private List<UIPlayerStateInformation> playerInfromations = new List<UIPlayerStateInformation>();

        private void Awake()
        {
            Instance = this;
            // Pool of five entries, parented here while idle.
            playerInformationsPool = new MonoBehaviourPool<UIPlayerStateInformation>(playerStateInformationTemplate, transform, 5);
        }

        /// <summary>
        /// Does nothing when no entry matches, and with duplicate ids only the first matching entry
        /// is released per call. The entry is moved back under this transform before going to the
        /// pool, so it leaves the grid.
        /// </summary>
        public void ReleasePlayerInformation(short userId)
        {
            var playerInformation = GetPlayerStateInformation((uint)userId);
            if (playerInformation == null)
            {
                return;
            }

            playerInformation.transform.SetParent(transform);
            playerInformationsPool.Release(playerInformation);
            playerInfromations.Remove(playerInformation);
        }

        public void CreatePlayerStateInformation(IUnitRespawnControlAspect respawnControl)
        {
            bool isAlly = Core.Client.Game.Data.Users.GetCurrent().InGameUserModel.Team.Equals(respawnControl.Owner.GetActiveAspect<ITeamAspect>().Team);
            RectTransform parentGrid = isAlly ? allyGrid : enemyGrid;

            UIPlayerStateInformation playerStateInformatino = playerInformationsPool.Take();
            // Passing false keeps the local layout instead of the world position, so the entry
            // fits into the grid.
            playerStateInformatino.transform.SetParent(parentGrid, false);
            var commonSettings =Scripts.UI.Patterns.SingletonMonobehaviour<UI.Common.UIBattleManager>.Instance.CommonSettings;
            // CommonSettings Team1Color and Team2Color are passed as the Team0 colour and the
            // other-team colour.
            playerStateInformatino.Initialize(respawnControl, commonSettings.Team1Color, commonSettings.Team2Color);

            playerInfromations.Add(playerStateInformatino);
        }

        /// <summary>
        /// Linear search of the live entries, returning the first whose userId matches, or null.
        /// </summary>
        private UIPlayerStateInformation GetPlayerStateInformation(uint userId)
        {
            for (int i = 0; i < playerInfromations.Count; ++i)
            {
                var stateInformation = playerInfromations[i];
                if (stateInformation.userId == userId)
                {
                    return stateInformation;
                }
            }
            return null;
        }
    }
}
