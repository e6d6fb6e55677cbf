/*
 * Stores which teams are allied as a symmetric map from each team to its allies, filled once from
 * TeamModeOptions in the constructor. A team counts as allied with itself, and a team with no
 * entry is allied with no other team.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Core.Shared.GameLogic.GameModes
{
	public class TeamMode
	{
		private readonly Dictionary<Team, HashSet<Team>> alliances = new Dictionary<Team, HashSet<Team>>();
	 
		/// <summary>
		/// options.Alliances is enumerated directly, so it must be non-null; AddAlliance absorbs
		/// duplicate and self pairs.
		/// </summary>
		public TeamMode(TeamModeOptions options)
		{
			foreach (var alliancedTeam in options.Alliances)
			{
				AddAlliance(alliancedTeam.Team1, alliancedTeam.Team2);
			}
		}

		/// <summary>
		/// Возвращает объявлена ли между силами союз
		/// </summary>
		public bool IsAlly(Team team1, Team team2)
		{
			if (team1 == team2)
				return true;

			if (alliances.ContainsKey(team1))
			{
				return alliances[team1].Contains(team2);
			}

			return false;
		}
	
		/// <summary>
		/// Объявляет союз между силами
		/// </summary>
		private void AddAlliance(Team team1, Team team2)
		{
			if (team1 == team2)
				return;

			if(!alliances.ContainsKey(team1))
				alliances.Add(team1, new HashSet<Team>());
			
			if(!alliances.ContainsKey(team2))
				alliances.Add(team2, new HashSet<Team>());

			// Both directions are stored, so IsAlly needs a single lookup whichever team is passed
			// first.
			if (!alliances[team1].Contains(team2))
			{
				alliances[team1].Add(team2);
			}

			if (!alliances[team2].Contains(team1))
			{
				alliances[team2].Add(team1);
			}
		}

		/// <summary>
		///  Отменяет союз между силами
		/// </summary>
		private void RemoveAlliance(Team team1, Team team2)
		{
			if (team1 == team2)
				return;

			if (alliances.ContainsKey(team1))
			{
				if (alliances[team1].Contains(team2))
				{
					alliances[team1].Remove(team2);
				}
				// Drops a team's entry once its ally set is empty; IsAlly treats a missing entry
				// as having no allies.
				if (alliances[team1].Count <= 0)
				{
					alliances.Remove(team1);
				}
			}

			if (alliances.ContainsKey(team2))
			{
				if (alliances[team2].Contains(team1))
				{
					alliances[team2].Remove(team1);
				}
				if (alliances[team2].Count <= 0)
				{
					alliances.Remove(team2);
				}
			}
		}

		[Serializable]
		public struct TeamModeOptions
		{
			[SerializeField] public AlliedTeams[] Alliances;
		
			[Serializable]
			public struct AlliedTeams
			{
				[SerializeField] public Team Team1;
				[SerializeField] public Team Team2;
			}
		}
	}
}
