/*
 * Builds an object's visuals from the objects configured for its current team, falling back to a
 * default set, and rebuilds them when the team changes after sending the old ones to the cache.
 * Fog-of-war visibility can be turned off in config; fading then depends only on whether the
 * object is an ally of the local user.
 */
namespace Core.GameLogic.Aspects
{
    using Shared.GameLogic.Aspects;
    using Shared.GameLogic.Aspects.Configs;
    using Shared.GameLogic.GameModes;
    using Shared.GameLogic.GameObjects;
    using UnityEngine;
    using System;

    public class TeamDependedObjectVisualAspect : BaseVisualAspect
    {
        public TeamDependedObjectVisualAspect(){}
        
        private TeamDependedObjectVisualAspectConfig Config => GetConfig<TeamDependedObjectVisualAspectConfig>();

        public override void AllAspectsStarted()
        {
            CreateVisualObjects(GetDepententGameObjects());
            base.AllAspectsStarted();
        }

        protected override void OnTeamChanged(Team team, IGameObject unit)
        {            
            try
            {

            // Old objects go back to the cache before the new set is created; any exception is
            // logged and swallowed, which can leave the object without its team visuals.
            SendToCacheCreatedObjects();
            CreateVisualObjects(GetDepententGameObjects());
                
            }
            catch (Exception e)
            {
                Debug.LogError("Error while set team dependend visual " + e);
            }

        }

        private GameObject[] GetDepententGameObjects()
        {
            // The first element whose team matches wins; with no team aspect or no match, the
            // default set is used.
            var teamAspect = Owner.GetActiveAspect<ITeamAspect>();
            if (teamAspect != null)
            {
                foreach (TeamDependendObject element in Config.TeamsElements)
                {
                    if (element.Team.Equals(teamAspect.Team))
                    {
                        return element.ObjectsForInstantiate;
                    }    
                }
            }
            
            return Config.DefaultElement.ObjectsForInstantiate;
        } 

        protected override void UpdateVisibility()
        {
            if (Config.IsFogOfWarActive)
            {
                base.UpdateVisibility();
            }
            else
            {
                Owner.VisualRootTransform.Fader.UpdateFadeState(Owner.IsAllyForLocalUser(), false);
            }
        }
    }
}
