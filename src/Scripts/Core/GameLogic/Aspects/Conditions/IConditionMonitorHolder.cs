/*
 * Lets a holder attach one action or a list of actions to a condition monitor and detach that
 * monitor again. Each registration carries a status flag and a one-use flag.
 */
using Core.Shared.GameLogic.GameObjects;
using System.Collections.Generic;

namespace Scripts.Core.GameLogic.Aspects.Conditions
{
    public interface IConditionMonitorHolder
    {
        void AddConditionMonitorAction(IConditionMonitor conditionMonitor, IAction action, bool status, bool oneUse);

        void AddConditionMonitorActions(IConditionMonitor conditionMonitor, List<IAction> actions, bool status, bool oneUse);

        void RemoveConditionMonitor(IConditionMonitor conditionMonitor);
    }
}
