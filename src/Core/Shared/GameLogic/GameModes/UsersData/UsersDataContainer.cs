/*
 * Holds a UserData per user id, applies network updates to them, and ranks players by
 * UserEffectivness. GetUserData creates a zero-money entry for an unknown id, so every read path
 * gets a usable object. The container's own money, death and kills handlers are attached to each
 * UserData when it is added. OnSerializeUsersData fires after full snapshots and kills updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Shared;
using Shared.Core.Groups;
using Shared.Models;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.Shared.GameLogic.GameModes.UsersData
{
	public class UsersDataContainer
	{
		public readonly Dictionary<short, UserData> UsersData;
		public event Action OnSerializeUsersData;
		public Action<short, int> OnMoneysCountChanged;
		public Action<short, int> OnDeathCountChanged;
		public Action<short, int, int> OnKillsCountChanged;

		public UsersDataContainer()
		{
			UsersData = new Dictionary<short, UserData>();
		}

		public void AddPlayer(short userUniqueId, int moneyCount)
		{
			if (UsersData.ContainsKey(userUniqueId))
			{
				Debug.LogError("You try add dublicated player object data! To player with unique id: " + userUniqueId);
				return;
			}

			UsersData.Add(userUniqueId, new UserData(moneyCount, userUniqueId));
			var userData = GetUserData(userUniqueId);
			// Adding a delegate field attaches the handlers present at this moment; handlers
			// assigned to the container later do not reach this user, and a null field attaches
			// nothing.
			userData.OnMoneysCountChanged += OnMoneysCountChanged;
			userData.OnDeathCountChanged += OnDeathCountChanged;
			userData.OnKillsCountChanged += OnKillsCountChanged;
		}
		
		public UserData GetUserData(short userUniqueId)
		{
			// A missing id is created with zero money instead of failing, so the return value is
			// never null.
			if (!UsersData.ContainsKey(userUniqueId))
			{
				Debug.Log($"Не нашёл данные по пользователю! id: {userUniqueId}");
				AddPlayer(userUniqueId, 0);
			}
			return UsersData[userUniqueId];
		}

		public int GetPlayerMoney(short userId)
		{
			return GetUserData(userId).MoneyCount;
		}

		public bool TryBuy(short userId, int price)
		{
			return GetUserData(userId).TryBuy(price);
		}
		
		public short[] FindBestPlayerStatistics()
		{
			var lst = new List<UserData>();

			// OrderByDescending is stable, so of two equal scores the one met first in dictionary
			// order wins; an empty dictionary makes First throw InvalidOperationException.
			var maxStats = UsersData.Values.OrderByDescending(userData => userData.UserEffectivness);

			var max = maxStats.First();

			// A top player without any player kills is not reported as best and yields an empty
			// array; otherwise the array holds exactly one id.
			if (max.PlayersKills == 0)
			{
				return new short[0];
			}
			
			lst.Add(max);

			return lst.Select(stat => stat.UniqueId).ToArray();
		
		}

		public bool IsUserBestPlayer(short userId)
		{
			return FindBestPlayerStatistics().Contains(userId);
		}
		
		public int GetPlaceUser(short userId)
		{
			var myUser = Core.Client.Game.Data.Users.GetUser(userId);
			Team? teamId = myUser?.InGameUserModel?.Team;
			// An unknown user, or one without a team, gets place 0.
			if (teamId == null)
			{
				return 0;
			}
		
			var lst = new List<UserData>();
			
			// Throws KeyNotFoundException when the user has no stats entry.
			UserData myUserData = UsersData[userId];

			foreach (var id in UsersData.Keys)
			{
				var otherUser = Core.Client.Game.Data.Users.GetUser(id);
				InGameUserModel otherModel = otherUser?.InGameUserModel;
				// Teammates without a live user object are left out of the ranking.
				if (otherModel?.GetUserObject() == null)
					continue;
				if (otherModel.GetUserObject().IsDestroyed)
					continue;
				
				var otherTeamId = otherModel.Team;
				if (teamId.Equals(otherTeamId))
				{
					lst.Add(UsersData[id]);
				}
			}


			List<UserData> sortedList = lst.OrderByDescending(userData => userData.UserEffectivness).ToList();

			// Place is 1-based: with teammate scores 5.2, 4.0 and 3.0 and this user at 4.0, the
			// result is 2. If the user itself was left out, IndexOf returns -1 and the result is
			// 0.
			return sortedList.IndexOf(myUserData) + 1;
		}

		public void DeserializePlayersData(NetworkReader reader, byte serializationType)
		{
			switch (serializationType)
			{
				// serializationType must be a single bit; a byte with several bits set falls
				// through to the default branch.
				case (1 << (int) UsersDataType.AllData):
					DeserializeAllPlayersInfo(reader);
					break;
				case (1 << (int) UsersDataType.Moneys):
					DeserializePlayersMoneys(reader);
					break;
				case (1 << (int) UsersDataType.QuitPlayers):
					DeserializePlayersDeath(reader);
					break;
				case (1 << (int) UsersDataType.PlayersKills):
					DeserializePlayersKills(reader);
					break;
				
				default:
					Debug.LogError("not implemented type: " + serializationType);
					break;
			}
		}
		
		private void DeserializeAllPlayersInfo(NetworkReader reader)
		{
			// The full snapshot counts players in one byte (at most 255), while the partial
			// updates below use an Int32 count.
			var countPlayer = reader.ReadByte();
			for (int player = 0; player < countPlayer; player++)
			{
				var userId = reader.ReadInt16();
				var userData = GetUserData(userId);
				if (userData == null)
				{
					AddPlayer(userId, 0);
					userData = GetUserData(userId);
				}
				userData.DeserializeUserData(reader, userId);
			}

			OnSerializeUsersData?.Invoke();
		}

		private void DeserializePlayersMoneys(NetworkReader reader)
		{
			var countPlayer = reader.ReadInt32();
			for (int p = 0; p < countPlayer; p++)
			{
				var userData = GetUserData(reader.ReadInt16());
				userData.DeserializeUserMoney(reader);
			}
		}

		private void DeserializePlayersDeath(NetworkReader reader)
		{
			var countPlayer = reader.ReadInt32();
			for (int p = 0; p < countPlayer; p++)
			{
				var userId = reader.ReadInt16();
				var userData = GetUserData(userId);
				if (userData == null)
				{
					Debug.LogError("Не могу найти плеера с id: " + userId);
					// The value is still read so that the next entry starts at the right place in
					// the stream.
					var deaths = reader.ReadInt32();
				}
				else
				{
					userData.DeserializeUserDeath(reader);
				}
			}
		}

		private void DeserializePlayersKills(NetworkReader reader)
		{
			var countPlayer = reader.ReadInt32();
			for (int p = 0; p < countPlayer; p++)
			{
				var userData = GetUserData(reader.ReadInt16());
				userData.DeserializeUserKills(reader);
			}

			OnSerializeUsersData?.Invoke();
		}
	}
}
