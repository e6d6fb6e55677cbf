using System;
using Core.Shared.GameLogic.GameObjects;

namespace Scripts.Core.GameLogic.Aspects.Conditions
{
    /// <summary>
    /// Watches a condition between a caster and a target taken from a process context and reports
    /// each re-evaluation through OnConditionUpdate.
    /// </summary>
    public interface IConditionMonitor
    {
        /// <summary>
        /// Raised with the monitor and the new value when the value changes, or on every update
        /// when the config asks to react on all updates.
        /// </summary>
        Action<IConditionMonitor, bool> OnConditionUpdate { get; set; }

        ProcessContext Context { get; }

        /// <summary>
        /// Takes caster and target from the context by their ids and starts monitoring.
        /// </summary>
        void Initialize(ProcessContext context, string casterId, string targetId);

        bool GetCondition();

        void Stop();
    }
}
