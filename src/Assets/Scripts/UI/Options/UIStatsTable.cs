/*
 * Keeps a two-team player stats table in sync with the game's user list. Each Show pass removes
 * widgets whose user is gone or whose user object is destroyed, creates widgets for new players
 * under the blue or orange grid, and then resets alternating row widths. Show runs on enable and
 * on every users-data serialization event, which TryInitialize subscribes to once. Widgets are
 * tracked in three lists and a dictionary keyed by user id, and all of them are emptied on
 * disable, when the team pools' widgets are destroyed so the next enable rebuilds the table.
 */
namespace Assets.Scripts.UI.Options
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Assets.Scripts.UI.ResultScreen;
	using Core;
	using Core.Shared.GameLogic;
	using JetBrains.Annotations;
	using Shared.Models;
	using UnityEngine;

	public class UIStatsTable : MonoBehaviour
	{
		[SerializeField]
		private UIPlayerStatsHandler blueStatPrefab;

		[SerializeField]
		private UIPlayerStatsHandler orangeStatPrefab;

		[SerializeField]
		private RectTransform blueGrid;

		[SerializeField]
		private RectTransform orangeGrid;

		[SerializeField]
		public GameObject equipmentButton;

		[SerializeField]
		public GameObject statsButton;

		[SerializeField]
		public GameObject iconsBlock;

		/// <summary>
		/// Per-team lists of every widget created since the last enable; OnDisable destroys their
		/// game objects.
		/// </summary>
		private List<UIPlayerStatsHandler> blueStatWidgetPool = new List<UIPlayerStatsHandler>();

		private List<UIPlayerStatsHandler> orangeStatWidgetPool = new List<UIPlayerStatsHandler>();

		/// <summary>
		/// Widgets currently displayed for both teams, in creation order, which sets the width
		/// alternation in UpdateStatsPosition.
		/// </summary>
		private List<UIPlayerStatsHandler> shownStatsWidgets = new List<UIPlayerStatsHandler>();

		/// <summary>
		/// Base row width read from the blue prefab; alternate rows get 66 added to it.
		/// </summary>
		private int startBackWidth;

		/// <summary>
		/// Maps a user's UniqueId to its widget, so a player gets at most one widget while the
		/// table is enabled.
		/// </summary>
		private Dictionary<short, UIPlayerStatsHandler> shownPlayFabIds = new Dictionary<short, UIPlayerStatsHandler>();

		private bool isInitialized;

		private void TryInitialize()
		{
			startBackWidth = blueStatPrefab.BackWidth;

			// The width is read again on every call, but the event handler is added only once, so
			// later enables don't subscribe UpdatePlayersTable twice.
			if (!isInitialized)
			{
				isInitialized = true;
				Client.UsersDataContainer.OnSerializeUsersData += UpdatePlayersTable;
			}
		}

		private void OnDestroy()
		{
			Client.UsersDataContainer.OnSerializeUsersData -= UpdatePlayersTable;
		}

		private void UpdatePlayersTable()
		{
			Show();
		}

		private void OnEnable()
		{
			// An empty blue pool marks a fresh enable, because OnDisable clears it.
			if (blueStatWidgetPool.Count <= 0)
			{
				TryInitialize();
			}

			Show();

			// Turning the equipment button off first makes the toggle below always land on the
			// same view: equipment button shown, stats button hidden, ShowEquip(false) and the
			// icons block shown.
			equipmentButton.SetActive(false);
			ShowEquipmentOrStats();
		}

		private void OnDisable()
		{
			RemoveDestroyedStats(blueStatWidgetPool);
			RemoveDestroyedStats(orangeStatWidgetPool);
			RemoveDestroyedStats(shownStatsWidgets);

			foreach (UIPlayerStatsHandler handler in blueStatWidgetPool)
			{
				Destroy(handler.gameObject);
			}

			blueStatWidgetPool.Clear();

			foreach (UIPlayerStatsHandler handler in orangeStatWidgetPool)
			{
				Destroy(handler.gameObject);
			}

			orangeStatWidgetPool.Clear();
			shownStatsWidgets.Clear();
			shownPlayFabIds.Clear();
		}

		public void Show()
		{
			// Order matters: stale widgets are removed first so their ids leave shownPlayFabIds
			// before new players are added, and widths are set last over everything shown.
			HideLeavedPlayers(shownStatsWidgets);
			ShowNewPlayers();
			UpdateStatsPosition();
		}

		[UsedImplicitly]
		public void ShowEquipmentOrStats()
		{
			RemoveDestroyedStats(shownStatsWidgets);

			// The equipment button's active state serves as the current mode; each call flips both
			// buttons.
			bool showStats = equipmentButton.activeSelf;
			equipmentButton.SetActive(!showStats);
			statsButton.SetActive(showStats);

			for (int i = 0; i < shownStatsWidgets.Count; i++)
			{
				var stats = shownStatsWidgets[i];
				stats.ShowEquip(showStats);
			}

			if (iconsBlock)
			{
				iconsBlock.SetActive(!showStats);
			}
		}

		private void ShowNewPlayers()
		{
			AddNewStatsWidgets(Team.Team0, blueStatWidgetPool);
			AddNewStatsWidgets(Team.Team1, orangeStatWidgetPool);
		}

		private void HideLeavedPlayers(List<UIPlayerStatsHandler> shownStats)
		{
			RemoveDestroyedStats(shownStats);

			for (int i = 0; i < shownStats.Count; i++)
			{
				var userId = shownStats[i].UniqueId;
				var userInfo = Client.Game.Data.Users.GetUser(shownStats[i].UniqueId);

				// A widget is dropped when the user lookup fails or the user's object is missing
				// or destroyed.
				if (userInfo == null || userInfo.InGameUserModel.GetUserObject() == null || userInfo.InGameUserModel.GetUserObject().IsDestroyed)
				{
					shownStats[i].Hide();

					Destroy(shownStats[i].gameObject);
					shownPlayFabIds.Remove(userId);
					shownStats.RemoveAt(i);
					// Stepping back revisits the index that the next widget moved into after
					// RemoveAt.
					i--;
				}
			}
		}

		private static void RemoveDestroyedStats(List<UIPlayerStatsHandler> shownStats)
		{
			for (int i = 0; i < shownStats.Count; i++)
			{
				// Unity's overloaded null comparison also catches widgets destroyed elsewhere, so
				// stale references are pruned before use.
				if (shownStats[i] == null || shownStats[i].gameObject == null)
				{
					shownStats.RemoveAt(i);
					i--;
				}
			}
		}

		private void UpdateStatsPosition()
		{
			int index0 = 0;
			int index1 = 0;

			// Rows are numbered from 1 within each team; odd rows are wide and even rows take the
			// base width, so three blue rows get base+66, base, base+66. Users no longer found are
			// skipped and don't advance the count. This runs after AddNewStatsWidgets and
			// overrides the width it set.
			foreach (var shownStatsWidget in shownStatsWidgets)
			{
				var userInfo = Client.Game.Data.Users.GetUser(shownStatsWidget.UniqueId);

				if (userInfo == null)
				{
					continue;
				}

				int index;

				if (userInfo.InGameUserModel.Team == Team.Team0)
				{
					index = ++index0;
				}
				else
				{
					index = ++index1;
				}

				if (index % 2 == 0)
				{
					shownStatsWidget.BackWidth = startBackWidth;
				}
				else
				{
					shownStatsWidget.BackWidth = startBackWidth + 66;
				}
			}
		}

		private Core.Shared.GameLogic.GameModes.UsersData.UserData GetUserData(short userId)
		{
			// Returns null when no entry has this key, which AddNewStatsWidgets logs and skips.
			return Client.Game.Data.ModeData.UserDataNetworkHandler.UsersDataContainer.UsersData.FirstOrDefault(e => e.Key.Equals(userId)).Value;
		}

		private void AddNewStatsWidgets(Team team, List<UIPlayerStatsHandler> statsWidgetsPool)
		{
			var sourcePlayers = new List<InGameUserModel>();

			// An exception while reading a user is swallowed, so one bad entry only leaves out
			// that user.
			foreach (var userInfo in Client.Game.Data.Users.GameUsersByUniqueIds.Values)
			{
				try
				{
					if (userInfo.InGameUserModel.GetUserObject() == null)
					{
						continue;
					}

					if (userInfo.InGameUserModel.GetUserObject().IsDestroyed)
					{
						continue;
					}

					if (userInfo.InGameUserModel.Team.Equals(team))
					{
						sourcePlayers.Add(userInfo.InGameUserModel);
					}
				}
				catch
				{
				}
			}

			var index = 0;
			InGameUserModel previousUser = null;

			foreach (var player in sourcePlayers)
			{
				if (player == null)
				{
					continue;
				}

				var userId = player.UniqueId;

				if (player.GetUserObject() == null)
				{
					continue;
				}

				// A player who is already shown gets no new widget; only their team bracket is
				// refreshed.
				if (shownPlayFabIds.ContainsKey(userId))
				{
					UpdateTeamBkt(player, previousUser, shownPlayFabIds[userId]);
					previousUser = player;

					continue;
				}

				// Players without a name get no widget yet and are tried again on the next Show.
				if (string.IsNullOrEmpty(player.UserName))
				{
					continue;
				}

				var userData = GetUserData(player.UniqueId);

				if (userData == null)
				{
					Core.Debug.LogErrorUI("UserData stat is null!");
					continue;
				}

				// The team is taken from which pool was passed in, compared by reference, and it
				// picks both the prefab and the parent grid.
				var isBlue = statsWidgetsPool == blueStatWidgetPool;
				var playerStatsHandler = Instantiate(isBlue ? blueStatPrefab : orangeStatPrefab, Vector3.zero, new Quaternion(), isBlue ? blueGrid.transform : orangeGrid.transform).GetComponent<UIPlayerStatsHandler>();
				statsWidgetsPool.Add(playerStatsHandler);
				playerStatsHandler.Load(userData, player);
				shownStatsWidgets.Add(playerStatsHandler);
				shownPlayFabIds.Add(userId, playerStatsHandler);

				if (index % 2 == 1)
				{
					playerStatsHandler.BackWidth = playerStatsHandler.BackWidth + 66;
				}

				UpdateTeamBkt(player, previousUser, playerStatsHandler);
				previousUser = player;
				index++;
			}
		}

		/// <summary>
		/// Every player reaching here comes from a single-team list, so in one pass the first
		/// player gets the bracket hidden and each later one gets it shown.
		/// </summary>
		private void UpdateTeamBkt(InGameUserModel currentUser, InGameUserModel previousUser, UIPlayerStatsHandler playerStatsWidget)
		{
			if (previousUser != null)
			{
				if (previousUser.Team.Equals(currentUser.Team))
				{
					playerStatsWidget.ShowTeamBkt(true);
				}
				else
				{
					playerStatsWidget.ShowTeamBkt(false);
				}
			}
			else
			{
				playerStatsWidget.ShowTeamBkt(false);
			}
		}
	}
}
