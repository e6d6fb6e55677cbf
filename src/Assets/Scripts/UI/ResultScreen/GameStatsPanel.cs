/*
 * Builds the finish-board statistics tab. On the first enable it gathers each user data entry
 * whose in-game object still exists, splits the entries into a Team0 list and a list for all other
 * teams, and instantiates one row per player into the matching grid. Each enable then switches
 * back to the stats view and passes this panel's GameObject to OnPanelShow. The two button
 * handlers switch between the stats and equipment views by toggling the buttons, the info icons
 * and every row created so far.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using Core.Matchmaking;
using Core.Shared.GameLogic.GameModes.UsersData;
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.UI.ResultScreen
{
   public class GameStatsPanel : MonoBehaviour, IFinishBoardTabPanel
   {
      [SerializeField]
      protected GameObject playerStatsPrefab_Blue;
      [SerializeField]
      protected GameObject playerStatsPrefab_Orange;

      [SerializeField]
      protected GameObject playerStatsGrid_Blue;
      [SerializeField]
      protected GameObject playerStatsGrid_Orange;

      [SerializeField]
      protected GameObject showEquipButton;
      [SerializeField]
      protected GameObject showStatsButton;

      [SerializeField]
      protected GameObject[] infoIcons;

      [SerializeField]
      protected float teamBracketHeight = 300;

      /// <summary>
      /// Every row created by AddPlayerStatsInfo, across both grids; both view toggles iterate over
      /// it.
      /// </summary>
      protected List<UIPlayerStatsHandler> playersHandlers = new List<UIPlayerStatsHandler>();

      /// <summary>
      /// Extra back width given to every row with an odd row index in a grid.
      /// </summary>
      [SerializeField]
      protected int statHandlerOffset = 66;

      private static GameStatsPanel This;

      /// <summary>
      /// Guards FillStatsBoard so rows are built only on the first enable, not each time the tab is
      /// shown again.
      /// </summary>
      private bool initialized = false;


      protected OnTabPanelPresentationFinished onPresentationFinishedCallback;


      public Action<GameObject> OnPanelShow { get; set; }


      private void Awake()
      {
         This = this;
         initialized = false;
      }

      void OnEnable()
      {
         if (!initialized)
            FillStatsBoard();

         OnClickShowStatsButton();

         OnPanelShow?.Invoke(gameObject);
      }

      public static void HideReportsFloatingMessage()
      {
         Core.Debug.LogError("REMOVEDDD");
      }

      public void ShowPlayersTableEvent()
      {
         bool canShowTable = SolleTia.Matching.PhotonMatchCtrl.isRatingMatchRoom && GameState.activeState == GameState.State.FinisBoard;
      }

      public void OnClickShowStatsButton()
      {
         showEquipButton.SetActive(true);
         showStatsButton.SetActive(false);

         foreach (var icon in infoIcons)
         {
            icon.SetActive(true);
         }

         foreach (var handler in playersHandlers)
         {
            handler.ShowEquip(false);
         }
      }

      public void OnClickShowEquipButton()
      {
         showEquipButton.SetActive(false);
         showStatsButton.SetActive(true);

         foreach (var icon in infoIcons)
         {
            icon.SetActive(false);
         }

         foreach (var handler in playersHandlers)
         {
            handler.ShowEquip(true);
         }
      }

      private void FillStatsBoard()
      {
         var stats_Blue = new List<UserData>();
         var stats_Orange = new List<UserData>();

         foreach (var data in Core.Client.Game.Data.ModeData.UserDataNetworkHandler.UsersDataContainer.UsersData)
         {
            var iGameObject = Core.Client.Game.Data.Users.GetUser(data.Key)?.InGameUserModel?.GetUserObject();

            // Users with no in-game object, or whose object is destroyed, get no row.
            if (iGameObject != null && !Core.Client.Game.Data.Users.GetUser(data.Key).InGameUserModel.GetUserObject().IsDestroyed)
            {
               // Team0 goes to the blue grid; every other team value, not only Team1, goes to the
               // orange grid.
               if (Core.Client.Game.Data.Users.GetUser(data.Key).InGameUserModel.Team.Equals(Team.Team0))
               {
                  stats_Blue.Add(data.Value);
               }
               else
               {
                  stats_Orange.Add(data.Value);
               }
            }
         }

         AddPlayerStatsInfo(stats_Blue, playerStatsGrid_Blue, playerStatsPrefab_Blue);
         AddPlayerStatsInfo(stats_Orange, playerStatsGrid_Orange, playerStatsPrefab_Orange);

         initialized = true;
      }

      private void AddPlayerStatsInfo(List<UserData> stats, GameObject grid, GameObject statsPrefab)
      {
         // Drops null entries and orders by team; OrderBy is stable, so players of the same team
         // keep the container's order.
         stats = stats
                 .Where(e => e != null)
                 .OrderBy(user => Core.Client.Game.Data.Users.GetUser(user.UniqueId).InGameUserModel.Team)
                 .ToList();

         // index counts only the rows actually created while i walks the whole list, so skipped
         // users leave no gap in row names or in the alternating width.
         var index = 0;

         for (var i = 0; i < stats.Count; i++)
         {
            if (stats[i] == null)
               continue;

            var playerInfo = Core.Client.Game.Data.Users.GetUser(stats[i].UniqueId);

            if (playerInfo?.InGameUserModel.GetUserObject() == null)
               continue;

            var stat_GO = Common.UITools.AddChild(grid, statsPrefab);
            var stat = stat_GO.GetComponent<UIPlayerStatsHandler>();
            stat.Load(stats[i], playerInfo.InGameUserModel);

            // Row names join index and UniqueId with a dash, so the first row's name starts with 0
            // followed by the user's id.
            stat_GO.name = string.Format("{0}-{1}", index, stats[i].UniqueId);

            // The team bracket shows when the next list entry has the same team as this player.
            // The last entry never gets one, and the check looks at the next entry even if that
            // user is skipped later.
            if (i < stats.Count - 1)
            {
               if (Core.Client.Game.Data.Users.GetUser(stats[i].UniqueId).InGameUserModel.Team == Core.Client.Game.Data.Users.GetUser(stats[i + 1].UniqueId).InGameUserModel.Team)
               {
                  stat.ShowTeamBkt(true, teamBracketHeight);
               }
            }

            playersHandlers.Add(stat);

            // Rows at index 1, 3, 5 and so on are widened, by 66 with the default offset.
            if (index % 2 == 1)
               stat.BackWidth += statHandlerOffset;

            index++;
         }
      }

      #region Finish Board Interaction

      public FinishBoardTabType GetPanelTabType()
      {
         return FinishBoardTabType.GameStatisticsTab;
      }

      /// <summary>
      /// This tab never reports itself finished and is not auto-presented, so it only appears when
      /// chosen, and dismissing it changes nothing here.
      /// </summary>
      public bool PresentationFinished()
      {
         return false;
      }

      public bool IsAvaialble()
      {
         return true;
      }

      public bool CouldBeInterrupted()
      {
         return true;
      }

      public bool ShouldBeAutoPresented()
      {
         return false;
      }

      public void OnDismissTabPanel()
      {
      }

      public OnTabPanelPresentationFinished OnPresentationFinished
      {
         get { return onPresentationFinishedCallback; }
         set { onPresentationFinishedCallback = value; }
      }

      #endregion //Finish Board Interaction
   }
}
