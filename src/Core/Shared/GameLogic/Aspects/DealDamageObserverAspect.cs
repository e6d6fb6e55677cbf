/*
 * Receives reports of damage and healing dealt by the owner and passes each report to its
 * callback. When the config's RecordStatistics is Collect, it also adds the value to running
 * totals. SendData pushes both totals to the IStatisticCollectAspect on the owner's user object,
 * tagged with the owner's groups, and then zeroes them; Release calls it.
 */
using System;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;

namespace Core.Shared.GameLogic.Aspects
{
    public class DealDamageObserverAspect : Core.GameLogic.Aspects.BaseAspect, IDealDamageObserverAspect
    {
        private DealDamageObserverAspectConfig Config { get { return GetConfig<DealDamageObserverAspectConfig>(); } }
        
        public float TotalDealDamage { get; private set; }
        public float TotalDealHealing { get; private set; }
        
        /// <summary>
        /// A single settable delegate: assigning replaces any earlier handler. The callback runs
        /// before the statistics step.
        /// </summary>
        public Action<ContextFloatValue, IGameObject> OnDealDamage { set; get; }

        public void Notify(ContextFloatValue damage, IGameObject victim)
        {
            if (OnDealDamage != null)
                OnDealDamage(damage, victim);

            if (Config.RecordStatistics == RecordStatistics.Collect)
            {
                DamageToStatistic(damage, victim);
            }
        }

        public Action<ContextFloatValue, IGameObject> OnDealHealing { set; get; }

        public void NotifyHeal(ContextFloatValue heal, IGameObject victim)
        {
            if (OnDealHealing != null)
                OnDealHealing(heal, victim);

            if (Config.RecordStatistics == RecordStatistics.Collect)
            {
                HealingToStatistic(heal, victim);
            }
        }

        protected void DamageToStatistic(ContextFloatValue damage, IGameObject victim)
        {
            // Sums raw values; for example, hits of 10 and 15 give 25.
            TotalDealDamage += damage.Value;
        }

        public override void AllAspectsStarted()
        {

        }

        protected void OnBeforeGameFinished(Team team)
        {
            SendData();
        }

        protected void HealingToStatistic(ContextFloatValue heal, IGameObject victim)
        {
            TotalDealHealing += heal.Value;
        }

        public override void Release()
        {
            SendData();
        }

        protected void SendData()
        {
            // Sends only when at least one total is non-zero; damage 0 with healing 5 still sends
            // both values.
            if (TotalDealDamage == 0 && TotalDealHealing == 0) return;

            var userObject = Owner.GetUserObject();

            if (userObject != null && userObject.IHaveAspect<IStatisticCollectAspect>())
            {
                Owner.GetUserObject().GetActiveAspect<IStatisticCollectAspect>().SetDamageStatictic(TotalDealDamage, Owner.GetGroups);
                Owner.GetUserObject().GetActiveAspect<IStatisticCollectAspect>().SetHealingStatistic(TotalDealHealing, Owner.GetGroups);
            }

            // Totals are zeroed even when no statistics aspect was found, so those values are
            // dropped. Zeroing also keeps a second SendData from reporting the same amounts twice.
            TotalDealDamage = 0;
            TotalDealHealing = 0;
        }
    }
}
