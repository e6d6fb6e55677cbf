/*
 * Melee damage for tutorial weapons. Each shot scans every target registered with the tutorial
 * targeting controller and damages those on another team that lie within DamageRange and within
 * DamageAngle of the owner's facing. It also feeds rage to the owner.
 */
using ClientSideTutorials.Aspects;
using ClientSideTutorials.Aspects.ClientSideTutorials.Aspects;
using ClientSideTutorials.Scripts.Tutorial;
using Shared.Core.Groups;
using UnityEngine;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.GameObjects;

namespace Core.GameLogic.Guns
{
	public class TutorialSwordDamageModule : GunDamageModule
	{
		private TutorialSwordDamageModuleConfig config;

		private ITeamAspect ownerTeam;

		public TutorialSwordDamageModule(TutorialSwordDamageModuleConfig config, IGun gun, IGameObject owner, float damageModificator) : base(config, gun, owner, damageModificator)
		{
			this.config = config;
			ownerTeam = owner.GetActiveAspect<ITeamAspect>();
		}

		public override void MakeShoot(Vector3 direction)
		{
			// The firing direction comes from the owner's face-direction aspect.
			var firingDirection = Owner.GetActiveAspect<IFaceDirectionAspect>().FaceDirection;
			foreach (var pair in TutorialTargetingController.Instance.GetTargets)
			{
				// Walking each list from its end keeps the remaining indices valid if damaging a
				// target removes it from that list.
				for (int i = pair.Value.Count - 1; i >= 0; i--) TryDamageTarget(pair.Value[i], firingDirection);
			}
		}

		private void TryDamageTarget(IGameObject target, Vector3 firingDirection)
		{
			if (target.Equals(Owner)) return;

			var teamAspect = target.GetActiveAspect<ITeamAspect>();
			// Targets without a team aspect are never hit.
			if (teamAspect == null || teamAspect.Team == ownerTeam.Team) return;

			if (MathHelper.IsPointOutsideDistance(Owner.Position, target.Position, DamageRange.CurrentValue)) return;

			float angle = GunsHelper.GetAngleBetweenTargetAndFacingDirection(Owner, target, firingDirection);
			if (angle > config.DamageAngle) return;

			if (!ValidateTargetingConfig(target)) return;

			var health = target.GetActiveAspect<IHealthAspect>();
			if (health != null)
				health.DealDamage(Damage);

			var teamRage = Owner.GetActiveAspect<IRageAspect>();
			if (teamRage != null) 
				((TutorialRageAspect)teamRage).AddRage(Damage / 3f);
		}
	}
}
