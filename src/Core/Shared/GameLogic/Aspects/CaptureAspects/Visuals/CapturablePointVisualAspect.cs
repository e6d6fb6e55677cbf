/*
 * Spawns a capture point's visual prefab under this aspect and keeps it in step with the owner's
 * capturable aspect. AllAspectsStarted loads the prefab named in the config from Resources and
 * initializes its CapturablePointVisual with the current lock state, capture percent and team
 * colour. It then subscribes the visual to lock, percent and team changes and adds a status bar to
 * the battle UI. A missing piece logs an error and stops setup at that step, so later
 * subscriptions and the status bar are skipped.
 */
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.GameObjects;
using Core.Shared.Visuals;
using SolleTia.InGame.CapturePoints;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.CaptureAspects.Visuals
{
	public class CapturablePointVisualAspect : BaseVisualAspect
	{
		private ITeamAspect    teamAspect;
		private CapturablePointVisual capturablePointVisual;
		
		public CapturablePointVisualAspect()
		{
			
		}

		private CapturablePointVisualConfig Config
		{
			get { return GetConfig<CapturablePointVisualConfig>(); }
		}
		
		public override void AllAspectsStarted()
		{
			base.AllAspectsStarted();

			if (Config.ResourceName.Equals(string.Empty))
			{
				Debug.LogErrorVisuals("Set empty resource name for capturable point aspect!");
				return;
			}

			ICapturableAspect aspect = Owner.GetActiveAspect<ICapturableAspect>();

			if (aspect == null || aspect.Equals(null))
			{
				Debug.LogErrorVisuals("Can't find capturable point aspect for visual!!!");
				return;
			}

			var realPrefab = Resources.Load(Config.ResourceName);
			// The as cast yields null when the loaded asset is not a GameObject, which the check
			// below catches.
			var obj = Object.Instantiate(realPrefab, transform) as GameObject;

			if (obj == null)
			{
				Debug.LogErrorVisuals("Capturable object are null!!!");
				return;
			}
			
			obj.transform.localPosition = Vector3.zero;
			
			capturablePointVisual = obj.GetComponent<CapturablePointVisual>();

			if (capturablePointVisual == null)
			{
				Debug.LogErrorVisuals("Capturable point visual are null!!!");
				return;
			}

			capturablePointVisual.Init(aspect);

			capturablePointVisual.OnLockChanged(aspect.IsLocked);
			capturablePointVisual.SetPointPercent(aspect.GetCapturePercent);
			
			// Applies the colour of the point's current team before any team-change event arrives.
			OnCPTeamChanged(aspect.PointTeam, Owner);
			
			aspect.OnLockStateChanged			+= capturablePointVisual.OnLockChanged;
			aspect.OnCapturablePercentChanged   += capturablePointVisual.SetPointPercent;
			
			teamAspect							= aspect.Owner.GetActiveAspect<ITeamAspect>();
			
			
			if (teamAspect == null)
			{
				Debug.LogErrorVisuals("Team aspect are null while trying set team for visuals!!!");
				return;
			}
			
			// This is reached only after every earlier check passed, so teamAspect is set and
			// subscribed only on a full setup.
			teamAspect.OnTeamChanged += OnCPTeamChanged;
			
			Assets.Scripts.UI.Common.UIBattleManager.AddCapturablePointStatusBar(aspect);
		}
		
		private void OnCPTeamChanged(Team team, IGameObject owner)
		{
			// Uses the first TeamColors entry whose team matches; a team with no entry leaves the
			// point's colour unchanged.
			foreach (var teamColor in Config.TeamColors)
			{
				if (teamColor.Team.Equals(team))
				{
					capturablePointVisual.SetPointColor(teamColor.Color);
					break;
				}
			}
		}

		/// <summary>
		/// Only the team subscription is removed here; when setup stopped before teamAspect was
		/// assigned, there is nothing to unsubscribe.
		/// </summary>
		public override void Release()
		{
			base.Release();
			if (teamAspect != null)
			{
				teamAspect.OnTeamChanged -= OnCPTeamChanged;
			}
		}
	}
}
