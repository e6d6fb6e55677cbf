/*
 * Keeps an entity's health status bar in the battle UI in step with its team, its fog-of-war
 * visibility and a combinable hide flag. It also shows a cast bar while a skill with a cast time
 * is being cast. AllAspectsStarted creates the bar through UIBattleManager and subscribes to the
 * owner's fog-of-war, team and skill-cast events. Release removes the bar and unsubscribes the
 * same handlers, so the two methods must stay symmetric. Every visibility event funnels into
 * SetStatusBarState, which recomputes the bar's state from current data rather than from the
 * event's argument.
 */
using Assets.Scripts.UI.Common;
using Assets.Scripts.UI.Healthbars;
using Core.FogOfWar;
using Core.Shared.CombineValue;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.HealthAspects;
using Core.Shared.GameLogic.Configures;
using Core.Shared.GameLogic.GameModes;
using Core.Visual;
using Shared.Models;
using UnityEngine;

namespace Core.GameLogic.Aspects.HealthAspects
{
    public class HealthVisualAspect : BaseAspect, IHealthVisualAspect
    {
        private UIPlayerStatusBarElement statusBar;
        private ISkill currentSkill;

        /// <summary>
        /// Combined hide flag: while its current value is true the bar's content is hidden for
        /// every case except tutorial configs, and each change triggers a recompute through
        /// OnChangeHideHealthBar.
        /// </summary>
        public CombineBoolValue HideHealthModoficator { get; set; } = new CombineBoolValue();



        private HealthVisualAspectConfig Config => GetConfig<HealthVisualAspectConfig>();

        public override void AllAspectsStarted()
        {
            // Set up before the health-aspect check below, so the flag and its handler exist even
            // when no bar is created; Release undoes both before its own check.
            HideHealthModoficator.InitializeValue(Config.HideHealthBarData, Owner.UserId);
            HideHealthModoficator.OnChangeValue += OnChangeHideHealthBar;

            var healthAspect = Owner.GetActiveAspect<IHealthAspect>();
            // When this returns, no bar is created and statusBar stays null, so later
            // SetStatusBarState calls only log an error.
            if (healthAspect == null || Owner == null || Owner.IsDestroyed)
            {
                Debug.LogError("Health aspect are null! " + Owner?.gameObject.name);
                return;
            }

            statusBar = UIBattleManager.AddPlayerStatusBar(healthAspect as HealthAspect, Config);

            var fogOfWarActorAspect = Owner.GetActiveAspect<Shared.GameLogic.Aspects.IFogOfWarActorAspect>();
            if (fogOfWarActorAspect != null)
            {
                // Both visibility events go to the same handler, whose bool is ignored; the direct
                // call with true applies the initial state straight away.
                fogOfWarActorAspect.OnVisibleChanged += SetStatusBarState;
                fogOfWarActorAspect.OnInvisibleChanged += SetStatusBarState;
                SetStatusBarState(true);

                // Team changes are tracked only when the owner has a fog-of-war aspect, and
                // Release mirrors this nesting when it unsubscribes.
                var teamAspect = Owner.GetActiveAspect<ITeamAspect>();
                if (teamAspect != null)
                {
                    teamAspect.OnTeamChanged += OnTeamChanged;
                }
            }

            var castSkillsAspect = Owner.GetActiveAspect<ICastSkillsAspect>();
            if (castSkillsAspect != null)
            {
                castSkillsAspect.OnSkillStateChange += OnSkillStateChange;
            }
        }

        private void OnTeamChanged(Team team, Shared.GameLogic.GameObjects.IGameObject element)
        {
            // The argument is only there to satisfy the handler signature; any value gives the
            // same recompute.
            SetStatusBarState(true);
        }

        public override void Release()
        {
            HideHealthModoficator.Release();
            HideHealthModoficator.OnChangeValue -= OnChangeHideHealthBar;

            // Aspects are looked up again rather than cached; if the health aspect is gone, this
            // returns before removing the bar or unsubscribing the fog-of-war, team and skill
            // handlers.
            var healthAspect = Owner.GetActiveAspect<IHealthAspect>();
            if (healthAspect is null)
            {
                Debug.LogError("Health aspect are null!");
                return;
            }

            UIBattleManager.RemovePlayerStatusBar(healthAspect as HealthAspect);

            var fogOfWarActorAspect = Owner.GetActiveAspect<Shared.GameLogic.Aspects.IFogOfWarActorAspect>();
            if (fogOfWarActorAspect != null)
            {
                fogOfWarActorAspect.OnVisibleChanged -= SetStatusBarState;
                fogOfWarActorAspect.OnInvisibleChanged -= SetStatusBarState;

                var teamAspect = Owner.GetActiveAspect<ITeamAspect>();
                if (teamAspect != null)
                {
                    teamAspect.OnTeamChanged -= OnTeamChanged;
                }
            }

            var castSkillsAspect = Owner.GetActiveAspect<ICastSkillsAspect>();
            if (castSkillsAspect != null)
            {
                castSkillsAspect.OnSkillStateChange -= OnSkillStateChange;
            }
        }

        private void OnChangeHideHealthBar(bool isHide)
        {
            // The new flag value is passed on but not used; SetStatusBarState reads
            // HideHealthModoficator.CurrentValue itself.
            SetStatusBarState(isHide);
        }

        /// <summary>
        /// Ignores its argument. Tutorial configs always show the bar. Allies of the current user
        /// show it unless the hide flag is set. Everyone else, including owners without a team
        /// aspect, also needs the owner not to be faded by fog of war. For example, a visible enemy
        /// with the flag false shows its bar, while the same enemy once faded hides it.
        /// </summary>
        public void SetStatusBarState(bool ignoreThisBool)
        {
            if (statusBar == null)
            {
                Debug.LogError("Status bar are null!!!");
                return;
            }

            var teamAspect = Owner.GetActiveAspect<ITeamAspect>();

            if (teamAspect != null)
            {
                if (Config.IsForTutorial)
                {
                    statusBar.SetActiveContent(true);
                    return;
                }

                if (TeamExtensions.IsAlly(Client.Game.Data.Users.GetCurrent().InGameUserModel.Team, teamAspect.Team))
                {
                    statusBar.SetActiveContent(!HideHealthModoficator.CurrentValue);
                    return;
                }
            }

            if (statusBar != null)
            {
                var fogOfWarActorAspect = Owner.GetActiveAspect<Shared.GameLogic.Aspects.IFogOfWarActorAspect>();
                statusBar.SetActiveContent(!HideHealthModoficator.CurrentValue && !fogOfWarActorAspect.IsFaded());
            }
        }

        /// <summary>
        /// Skills with a cast time of zero or less never show a cast bar and never replace
        /// currentSkill. Any state other than Casting for the remembered skill hides the bar.
        /// currentSkill is not cleared afterwards, so later non-casting states of that skill call
        /// the hide again.
        /// </summary>
        protected void OnSkillStateChange(ISkill skill, SkillState newState)
        {
            if (newState == SkillState.Casting)
            {
                if (skill.Config.CastTime <= 0)
                    return;

                UIBattleManager.ShowPlayerCastBar(Owner.GetActiveAspect<IHealthAspect>() as HealthAspect, skill.Config.CastTime);
                currentSkill = skill;
            }

            if (currentSkill != null &&
                currentSkill.Equals(skill) &&
                newState != SkillState.Casting)
            {
                UIBattleManager.HidePlayerCastBar(Owner.GetActiveAspect<IHealthAspect>() as HealthAspect);
            }
        }
    }
}
