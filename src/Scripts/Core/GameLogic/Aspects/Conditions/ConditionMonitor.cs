using System;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;

namespace Scripts.Core.GameLogic.Aspects.Conditions
{
    /// <summary>
    /// Base of the condition monitors: the config's conditions are checked between Caster and
    /// Target; a subclass decides when to re-check by calling UpdateCondition.
    /// </summary>
    public abstract class ConditionMonitor<TConfig> : IConditionMonitor where TConfig : ConditionMonitorConfig
    {
        private bool lastCondition;
        private bool isMonitoring;

        protected ConditionMonitor(TConfig config)
        {
            Config = config;
        }

        public Action<IConditionMonitor, bool> OnConditionUpdate { get; set; }

        public ProcessContext Context { get; private set; }

        protected TConfig Config { get; }

        protected IGameObject Caster { get; private set; }

        protected IGameObject Target { get; private set; }

        public void Initialize(ProcessContext context, string casterId, string targetId)
        {
            Context = context;
            Caster = context?.Get<IGameObject>(casterId);
            Target = context?.Get<IGameObject>(targetId);
            lastCondition = GetCondition();
            isMonitoring = true;
            StartMonitoring();
        }

        public virtual bool GetCondition()
        {
            return Config.GetCondition(Caster, Target);
        }

        public void Stop()
        {
            if (!isMonitoring)
            {
                return;
            }

            isMonitoring = false;
            StopMonitioring();
        }

        protected abstract void StartMonitoring();

        protected abstract void StopMonitioring();

        /// <summary>
        /// Re-evaluates the condition and reports it if it changed or if the config reacts on all
        /// updates.
        /// </summary>
        protected void UpdateCondition()
        {
            if (!isMonitoring)
            {
                return;
            }

            bool condition = GetCondition();
            if (condition == lastCondition && !Config.ReactOnAllUpdates)
            {
                return;
            }

            lastCondition = condition;
            OnConditionUpdate?.Invoke(this, condition);
        }
    }
}
