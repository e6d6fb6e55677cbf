/*
 * Keeps one player's match stats and raises change events that carry the player's id. The stats
 * are money, kills split into players, reinforcements and towers, assists, and deaths. Local
 * changes go through private Update methods, which fire an event only when the value actually
 * differs. The Deserialize methods pass values read from a NetworkReader through the same methods,
 * so remote updates notify listeners too.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Shared;
using Shared.Core.Groups;
using UnityEngine;
using UnityEngine.Networking;

namespace Core.Shared.GameLogic.GameModes.UsersData
{
	public class UserData
	{
		public int towersKills = default;
		public int reinforcementsKills = default;
		public Action<short, int> OnMoneysCountChanged;
		public Action<short, int> OnDeathCountChanged;
		public Action<short, int, int> OnKillsCountChanged;

		public UserData(int moneyCount, short uniqueId)
		{
			MoneyCount = moneyCount;
			Death = default;
			Assists = Death;
			PlayersKills = Death;
			UniqueId = uniqueId;
		}

		public short UniqueId { get; private set; }

		public int MoneyCount { get; private set; }

		public int Assists { get; private set; }

		public int PlayersKills { get; private set; }

		public int Death { get; private set; }

		public int OtherKills
		{
			get { return towersKills + reinforcementsKills; }
		}
		
		/// <summary>
		/// Weighted score used for ranking: 2 towers, 4 reinforcements, 3 player kills and 1 death
		/// give 1.3 + 1.4 + 3.3 - 0.8 = 5.2, and the score can go negative.
		/// </summary>
		public float UserEffectivness
		{
			get
			{
				return (towersKills * 0.65f)
				       + (reinforcementsKills * 0.35f)
				       + (PlayersKills * 1.1f)
				       - (Death * 0.8f);
			}
		}

		
		
		
		public void AddFragToUserByGroups(List<ObjectGroup> objectGroups)
		{
			UpdateKillsByGroups(objectGroups);
		}

		public void AddPlayerKill()
		{
			UpdatePlayerKills(PlayersKills + 1);
		}

		private void UpdateMoneys(int value)
		{
			if (MoneyCount.Equals(value))
			{
				return;
			}
			
			MoneyCount = value;
			OnMoneysCountChanged?.Invoke(UniqueId, MoneyCount);
		}

		/// <summary>
		/// Unlike the other setters, this one raises no event.
		/// </summary>
		public void UpdateAssists(int value)
        {
            Assists = value;
        }

		private void UpdatePlayerKills(int value)
		{
			if (PlayersKills.Equals(value))
			{
				return;
			}
			
			PlayersKills = value;
			OnKillsCountChanged?.Invoke(UniqueId, PlayersKills, OtherKills);
		}

		public void KillUser()
		{
			UpdateDeath(Death + 1);
		}
		
		private void UpdateDeath(int value)
		{
			if (Death.Equals(value))
			{
				return;
			}
			
			Death = value;
			OnDeathCountChanged?.Invoke(UniqueId, Death);
		}

		private void UpdateOtherKills(int reinforcementKills, int towerKills)
		{
			if (reinforcementsKills == reinforcementKills && towersKills == towerKills)
			{
				return;
			}

			reinforcementsKills = reinforcementKills;
			towersKills = towerKills;

			OnKillsCountChanged?.Invoke(UniqueId, PlayersKills, OtherKills);
		}

		private void UpdateKillsByGroups(List<ObjectGroup> objectGroups)
		{
			int reinforcementKills = reinforcementsKills;
			int towerKills = towersKills;
			// Either reinforcement group adds one kill, not two; a frag whose groups include both
			// a reinforcement group and Tower raises both counts.
			if (objectGroups.Contains(ObjectGroup.Reinforcement) || objectGroups.Contains(ObjectGroup.WDReinforcement))
			{
				reinforcementKills++;
			}
			if (objectGroups.Contains(ObjectGroup.Tower))
			{
				towerKills++;
			}
			
			// The new counts are passed in, so the kills event fires whenever a count changed.
			UpdateOtherKills(reinforcementKills, towerKills);
		}
		
		public bool CanBuy(int price)
		{
			return price <= MoneyCount;
		}

		/// <summary>
		/// Does no funds check, so money can go below zero; TryBuy checks first.
		/// </summary>
		public void Buy(int price)
		{
			UpdateMoneys(MoneyCount - price);
		}
		
		/// <summary>
		/// Spends only when price &lt;= MoneyCount, so a price of 100 against 100 money succeeds
		/// and leaves 0.
		/// </summary>
		public bool TryBuy(int price)
		{
			bool result = CanBuy(price);
			if (result == false)
			{
				return result;
			}
			
			Buy(price);
			return result;
		}

		public void DeserializeUserData(NetworkReader reader, short userId)
		{			
			// Reads six Int32 values in a fixed order: money, player kills, assists, deaths,
			// reinforcement kills, tower kills. The last two are assigned directly, so the kills
			// event raised by UpdatePlayerKills carries the OtherKills sum from before they were
			// read.
			UpdateMoneys(reader.ReadInt32());
			UpdatePlayerKills(reader.ReadInt32());
			UpdateAssists(reader.ReadInt32());
			UpdateDeath(reader.ReadInt32());
			reinforcementsKills = reader.ReadInt32();
			towersKills = reader.ReadInt32();
		}
		
		public void DeserializeUserMoney(NetworkReader reader)
		{
			UpdateMoneys(reader.ReadInt32());
		}
		
		public void DeserializeUserDeath(NetworkReader reader)
		{
			UpdateDeath(reader.ReadInt32());
		}

		public void DeserializeUserKills(NetworkReader reader)
		{
			UpdatePlayerKills(reader.ReadInt32());
			// Arguments are evaluated left to right, so the stream holds reinforcement kills
			// before tower kills.
			UpdateOtherKills(reader.ReadInt32(), reader.ReadInt32());
		}
	}
}
