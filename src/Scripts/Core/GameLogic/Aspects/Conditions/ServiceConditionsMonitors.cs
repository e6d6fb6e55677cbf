using System.Collections.Generic;
using Core.Shared.GameLogic.GameObjects;

namespace Scripts.Core.GameLogic.Aspects.Conditions
{
    /// <summary>
    /// Condition monitors of one object and the actions bound to them: when a monitor reports the
    /// status an action waits for, the action is used with the monitor's context.
    /// </summary>
    public class ServiceConditionsMonitors
    {
        private class MonitorAction
        {
            public IAction Action;
            public bool Status;
            public bool OneUse;
        }

        private readonly Dictionary<IConditionMonitor, List<MonitorAction>> monitors =
            new Dictionary<IConditionMonitor, List<MonitorAction>>();

        public void AddMonitor(IConditionMonitor monitor, IAction action, bool status, bool oneUse)
        {
            if (monitor == null)
            {
                return;
            }

            if (!monitors.TryGetValue(monitor, out var actions))
            {
                actions = new List<MonitorAction>();
                monitors.Add(monitor, actions);
                monitor.OnConditionUpdate += OnConditionUpdate;
            }

            actions.Add(new MonitorAction { Action = action, Status = status, OneUse = oneUse });
        }

        /// <summary>
        /// Unbinds every action of the monitor and stops it.
        /// </summary>
        public void RemoveMonitor(IConditionMonitor monitor)
        {
            if (monitor == null || !monitors.Remove(monitor))
            {
                return;
            }

            monitor.OnConditionUpdate -= OnConditionUpdate;
            monitor.Stop();
        }

        public void Clear()
        {
            foreach (var monitor in new List<IConditionMonitor>(monitors.Keys))
            {
                RemoveMonitor(monitor);
            }
        }

        private void OnConditionUpdate(IConditionMonitor monitor, bool condition)
        {
            if (!monitors.TryGetValue(monitor, out var actions))
            {
                return;
            }

            var actionsToUse = actions.FindAll(a => a.Status == condition);
            if (actionsToUse.Count == 0)
            {
                return;
            }

            // A one-use monitor is removed before its actions run, so it cannot fire twice.
            if (actionsToUse.Exists(a => a.OneUse))
            {
                RemoveMonitor(monitor);
            }

            foreach (var monitorAction in actionsToUse)
            {
                monitorAction.Action?.Use(monitor.Context);
            }
        }
    }
}
