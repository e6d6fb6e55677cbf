/*
 * Hitscan damage for tutorial guns. Each shot spreads the aim horizontally by the configured angle
 * and raycasts. It damages the hit object only when that object is not the shooter and has a team
 * aspect whose team differs from the shooter's. The target's health takes the full Damage, and the
 * shooter's rage grows by a third of it.
 */
using UnityEngine;

namespace Core.GameLogic.Guns
{
    using Core.Shared.GameLogic.Aspects;
    using Core.Shared.GameLogic.GameObjects;

    public class TutorialLongRangeDamageModule : GunDamageModule
    {
        private TutorialLongRangeDamageModuleConfig config;
        private ITeamAspect ownerTeam;

        public TutorialLongRangeDamageModule(TutorialLongRangeDamageModuleConfig config, IGun gun, IGameObject owner, float damageModificator) : base(config, gun, owner, damageModificator)
        {
            this.config = config;
            // Cached once at construction. Every later hit compares against this owner's team.
            ownerTeam = owner.GetActiveAspect<ITeamAspect>();
        }

        public override void MakeShoot(Vector3 direction)
        {
            direction = MathHelper.SpreadHoriontal(direction, config.SpreadAngle);
            var hit = GetRaycastResult(direction);

            if (hit)
            {
                IGameObject gameObject = hit.GetComponent<IGameObject>();

                if (gameObject != null)
                {
                    if (gameObject != Owner)
                    {
                        if (gameObject.GetActiveAspect<ITeamAspect>() is ITeamAspect targetTeamAspect)
                        {
                            if (targetTeamAspect.Team != ownerTeam.Team)
                            {
                                var healthAspect = gameObject.GetActiveAspect<IHealthAspect>();

                                if (healthAspect != null)
                                {
                                    healthAspect.DealDamage(Damage);
                                }
                                IRageAspect rageAspect = Owner.GetActiveAspect<IRageAspect>();

                                // The cast requires the shooter's rage aspect to be
                                // TutorialRageAspect. Example: Damage 30 adds 10 rage, which
                                // AddRage then caps at the maximum.
                                if(rageAspect != null)
                                {
                                    ((ClientSideTutorials.Aspects.ClientSideTutorials.Aspects.TutorialRageAspect)rageAspect).AddRage(Damage/3);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
