/*
 * Reacts to damage dealt by its owner. After all of the owner's aspects have started, it looks up
 * the owner's IDealDamageObserverAspect and subscribes to OnDealDamage, and Release removes that
 * same handler. On each event it ignores null victims and victims that MathHelper reports as
 * outside REVIAL_RANGE of this aspect's transform. Otherwise it calls ShowVictim with the
 * HideTimeAfterDamage value from FogOfWarVictimRevealerAspectConfig.
 */
using Core.GameLogic.Aspects;
using Core.Matchmaking;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;


namespace Core.GameLogic.Aspects
{
    public class FogOfWarVictimRevealerAspect : BaseAspect, IFogOfWarVictimRevealerAspect
    {
        #region Fields
        /// <summary>
        /// This range is in world units and is checked against this aspect's own transform
        /// position, not against the owner's.
        /// </summary>
        private const float REVIAL_RANGE = 20.0f;

        #endregion

        #region Properties

        /// <summary>
        /// The property calls GetConfig on every read, so OnDealDamage fetches the config again for
        /// each event.
        /// </summary>
        private FogOfWarVictimRevealerAspectConfig Config => GetConfig<FogOfWarVictimRevealerAspectConfig>();

        #endregion

        #region IAspect

        /// <summary>
        /// Subscribing here, rather than earlier, means the owner's observer aspect has already
        /// started by the time it is looked up. If the config is missing, the method logs and
        /// returns before subscribing, so the aspect then never reacts to damage.
        /// </summary>
        public override void AllAspectsStarted()
        {
            if (Config == null)
            {
                Debug.LogError("Config not setted");
                return;
            }

            // An owner that has no active observer aspect is simply left without a subscription,
            // and no error is logged.
            var iDealDamageObserver = Owner.GetActiveAspect<IDealDamageObserverAspect>();
            if (iDealDamageObserver != null)
            {
                iDealDamageObserver.OnDealDamage += OnDealDamage;
            }
        }

        /// <summary>
        /// The handler is removed with the same lookup used to subscribe, so the observer does not
        /// keep a reference to this aspect and invoke it after release.
        /// </summary>
        public override void Release()
        {
            var iDealDamageObserver = Owner.GetActiveAspect<IDealDamageObserverAspect>();
            if (iDealDamageObserver != null)
            {
                iDealDamageObserver.OnDealDamage -= OnDealDamage;
            }
        }

        #endregion

        #region PrivateMethods

        private void OnDealDamage(ContextFloatValue damage, IGameObject victim)
        {
            if (victim == null)
                return;

            // For example, with the default range of 20, a victim reported inside that distance
            // goes on to ShowVictim, and one outside it returns here.
            if (MathHelper.IsPointOutsideDistance(transform.position, victim.Position, REVIAL_RANGE))
                return;

            ShowVictim(victim, Config.HideTimeAfterDamage);
        }

        public void ShowVictim(IGameObject target, float time)
        {
        }

        private Team GetEnemyTeam(Team ownerTeam)
        {
            if (ownerTeam == Team.Team0) return Team.Team1;
            if (ownerTeam == Team.Team1) return Team.Team0;
            return Team.Neutral;
        }

        #endregion
    }
}
