/*
 * Drives a minimap indicator for a game object, with colour by team and visibility by fog of war.
 * The prefab is cached in StartAspect, and in AllAspectsStarted the aspect registers with the
 * minimap controller and subscribes to fog visibility changes. Once SetIndicator hands over the
 * indicator, it gets a team colour and follows team changes. Allies of the local user are always
 * shown; other objects are shown only while their fog aspect is not faded.
 */
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.MiniMap.Indicators;

using Core.FogOfWar;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameModes;
using Core.Shared.GameLogic.GameObjects;

using UnityEngine;

namespace Core.GameLogic.Aspects
{
    public class MinimapIndicatorAspect : BaseAspect, IMinimapIndicatorAspect
    {
        private UIMiniMapMovableIndicator<UIMiniMapIndicator> miniMapIndicator;
        private UIMiniMapIndicator indicatorPrefab = null;

        private MinimapIndicatorAspectConfig Config => GetConfig<MinimapIndicatorAspectConfig>();

        public void SetIndicator<T>(UIMiniMapMovableIndicator<T> indicator) where T : UIMiniMapIndicator
        {
            miniMapIndicator = indicator as UIMiniMapMovableIndicator<UIMiniMapIndicator>;
            var teamAspect = Owner.GetActiveAspect<ITeamAspect>();
            if (teamAspect != null)
            {
                miniMapIndicator.SetTeamColorType(CalculateTeamColorType(teamAspect.Team));
                teamAspect.OnTeamChanged += OnTeamChanged;
            }

            // An owner with no fog of war aspect starts visible.
            miniMapIndicator.SetActiveContent(Owner.GetActiveAspect<IFogOfWarActorAspect>()?.IsVisible ?? true);
        }

        public override void StartAspect()
        {
            // Cached here so that AllAspectsStarted can pass the prefab to the minimap controller.
            indicatorPrefab = Config.indicatorPrefab;
        }

        public override void Release()
        {
            UIController.Instance.MiniMapController.RemoveMinimapIndicator(this);
            IFogOfWarActorAspect fogAspect = Owner.GetActiveAspect<IFogOfWarActorAspect>();

            if (fogAspect != null)
            {
                fogAspect.OnVisibleChanged -= UpdateVisibility;
                fogAspect.OnInvisibleChanged -= UpdateVisibility;
            }
        }

        public override void AllAspectsStarted()
        {
            UIController.Instance.MiniMapController.AddMinimapIndicator(this, indicatorPrefab);
            
            IFogOfWarActorAspect fogAspect = Owner.GetActiveAspect<IFogOfWarActorAspect>();

            if (fogAspect != null)
            {
                fogAspect.OnVisibleChanged += UpdateVisibility;
                fogAspect.OnInvisibleChanged += UpdateVisibility;

                // Sets the starting visibility at once rather than waiting for the first fog
                // event.
                UpdateVisibility(fogAspect.IsVisible);
            }
        }

        /// <summary>
        /// The argument is ignored; the method reads team and fog state again itself, which lets it
        /// serve both visibility events and team changes.
        /// </summary>
        private void UpdateVisibility(bool ignoreThisBool)
        {
            if (miniMapIndicator == null)
                return;

            ITeamAspect teamAspect = Owner.GetActiveAspect<ITeamAspect>();
            // An owner on a team allied with the local user's team is always shown, whatever its
            // fog state.
            if (teamAspect != null && Client.Game.Data.Users.GetCurrent().InGameUserModel.Team.IsAlly(teamAspect.Team))
            {
                miniMapIndicator.SetActiveContent(true);
                return;
            }
            
            IFogOfWarActorAspect fogAspect = Owner.GetActiveAspect<IFogOfWarActorAspect>();

            miniMapIndicator.SetActiveContent(fogAspect.IsFaded() == false);
        }

        private void OnTeamChanged(Team team, IGameObject element)
        {
            IFogOfWarActorAspect fogAspect = Owner.GetActiveAspect<IFogOfWarActorAspect>();

            if (fogAspect != null)
            {
                // A team change can turn the owner from enemy to ally or back, so visibility is
                // worked out again before the colour is updated.
                UpdateVisibility(fogAspect.IsVisible);
            }
            
            miniMapIndicator?.SetTeamColorType(CalculateTeamColorType(team));
        }

        private IndicatorTeamColorType CalculateTeamColorType(Team ownerTeam)
        {
            // The local user's own object wins first; for example, an owner whose UserId matches
            // gets the player colour even though it shares the local team. Otherwise an equal team
            // gives the ally colour and any other team gives the enemy colour.
            if (Owner.UserId == Client.Game.Data.Users.GetCurrent().InGameUserModel.UniqueId)
                return IndicatorTeamColorType.TeamColorPlayer;

            Team mainPlayerTeam = Client.Game.Data.Users.GetCurrent().InGameUserModel.Team;
            return ownerTeam == mainPlayerTeam ? IndicatorTeamColorType.TeamColorAlly : IndicatorTeamColorType.TeamColorEnemy;
        }
    }
}
