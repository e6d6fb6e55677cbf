/*
 * Team membership for tutorial units. Team is set to the configured base team once all aspects
 * have started. IsAlly counts a team as allied only when it equals Team, so each team is allied
 * only with itself.
 */
using Core;
using Core.GameLogic.Aspects;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using System;
using UnityEngine.Networking;

namespace ClientSideTutorials.Aspects
{
    public class TutorialTeamAspect : BaseAspect, ITeamAspect
    {
        public Action<Team, Core.Shared.GameLogic.GameObjects.IGameObject> OnTeamChanged { get; set; }
        private TutorialTeamAspectConfig Config => GetConfig<TutorialTeamAspectConfig>();

        public override void Release()
        {
        }

        public void OnDeserialize(NetworkReader networkReader, bool isInitialState)
        {
            
        }

        public bool IsAlly(Team team)
        {
            return Team == team;
            
        }

        /// <summary>
        /// Publicly settable. The tutorial damage module compares this value directly to decide
        /// whether a hit counts.
        /// </summary>
        public Team Team { get; set; }

        public override void AllAspectsStarted()
        {
            Team = Config.BaseTeam;
        }
    }
}
