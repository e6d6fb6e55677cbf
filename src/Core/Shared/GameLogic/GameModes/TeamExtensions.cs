/*
 * Helpers for team relations and team bitmasks in a game mode. The IsValidFor overloads narrow
 * from objects to team aspects to teams, and then ask the current mode's TeamMode whether the two
 * teams are allied. The serialize helpers pack a set of teams into an int with one bit per enum
 * value and unpack it again. GetState maps a team to its capture-progress state.
 */
using System;
using System.Collections.Generic;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.GameObjects;
using Scripts.Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameModes
{
    /// <summary>
    /// Набор помогающих методов по использованию команд в игровом моде
    /// </summary>
    public static class TeamExtensions
    {
        /// <summary>
        /// Проверяет, соблюдены ли отношения для команд teams
        /// </summary>
        public static bool IsValidFor(this TeamRelations relations, Team team1, Team team2)
        {
            // Both accepts any pair without consulting the mode; Allied requires an alliance, and
            // every other value requires the teams not to be allied.
            if (relations == TeamRelations.Both)
                return true;
	
            bool isAlly = Core.Client.Game.Data.ModeData.TeamMode.IsAlly(team1, team2);

            if (relations == TeamRelations.Allied)
            {
                return isAlly;
            }

            return !isAlly;
        }
		
        /// <summary>
        /// Проверяет, соблюдены ли отношения для команд teams
        /// </summary>
        public static bool IsValidFor(this TeamRelations relations, ITeamAspect teamAspect1, ITeamAspect teamAspect2)
        {
            // A missing team aspect on either side leaves no team to compare, so only Both accepts
            // the pair.
            if (teamAspect1 == null || teamAspect2 == null)
                return relations == TeamRelations.Both;

            return IsValidFor(relations, teamAspect1.Team, teamAspect2.Team);
        }
		
        /// <summary>
        /// Проверяет, соблюдены ли отношения для команд teams
        /// </summary>
        public static bool IsValidFor(this TeamRelations relations, IGameObject obj1, IGameObject obj2)
        {
            var o1 = obj1 == null ? null : obj1.GetActiveAspect<ITeamAspect>();
            var o2 = obj2 == null ? null : obj2.GetActiveAspect<ITeamAspect>();

            return IsValidFor(relations, o1, o2);
        }

        /// <summary>
        /// Сверяет команду объекта с другой командой
        /// </summary>
        public static bool IsAlly(this Team selfTeam, Team team)
        {
            return Core.Client.Game.Data.ModeData.TeamMode.IsAlly(selfTeam, team);
        }

        public static bool IsAllyForLocalUser(this IGameObject owner)
        {
            var user = Core.Client.Game.Data.Users.GetCurrent();
            // With no current user, the local side defaults to Team0.
            var userside = Team.Team0;
            if (user != null)
            {
                userside = user.InGameUserModel.Team;
            }
            else
            {
                Debug.Log("Либо мы играем тутор, либо у нас проблема!");
            }

            // An object without an active team aspect is never counted as an ally.
            return owner.GetActiveAspect<ITeamAspect>()?.IsAlly(userside) ?? false;
        }

        public static int SerializeHashSet(this HashSet<Team> hashSet)
        {
            var result = 0;
            foreach (var team in hashSet)
            {
                // Sets one bit per team index, so Team0 and Team1 give 1 | 2 = 3. C# masks an int
                // shift count to its low five bits, so only enum values 0 to 31 get distinct bits.
                result |= 1 << (int) team;
            }

            return result;
        }

        public static void DeserializeHashSet(this HashSet<Team> hashSet, int input)
        {
            // Clears first so that the set ends up holding exactly the teams whose bit is set;
            // bits with no matching Team value are ignored.
            hashSet.Clear();
            foreach (var team in Enum.GetValues(typeof(Team)))
            {
                if (input.SerializedVisibleDictionaryHasTeam((Team)team))
                {
                    hashSet.Add((Team)team);
                }
            }
        }

        public static bool SerializedHashSetHasTeam(this int input, Team team)
        {
            // The shift binds tighter than &, so this tests input & (1 << team).
            return (input & 1 << (int) team) != 0;
        }

        public static int SerializeVisibleDictionary(this Dictionary<Team, bool> hashSet)
        {
            var result = 0;
            foreach (var checkedPair in hashSet)
            {
                // Only teams mapped to true get a bit, so a false entry and a missing one
                // serialize the same way.
                if (!checkedPair.Value) continue;
                result |= 1 << (int) checkedPair.Key;
            }

            return result;
        }

        public static bool SerializedVisibleDictionaryHasTeam(this int input, Team team)
        {
            return (input & 1 << (int) team) != 0;
        }

        public static WaterBottleState GetState(this Team team)
        {
            // Only Team0 and Team1 have capture states; any other team maps to Undefined.
            switch (team)
            {
                case Team.Team0: return WaterBottleState.Team0CaptureProgress;
                case Team.Team1: return WaterBottleState.Team1CaptureProgress;
                default: return WaterBottleState.Undefined;
            }
        }
    }
}
