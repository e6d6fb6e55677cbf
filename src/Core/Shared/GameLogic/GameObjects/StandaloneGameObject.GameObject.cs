/*
 * Switches active aspects, keeps condition monitors and toggles the cached object, while the
 * morphing members do nothing. Active aspects are keyed by interface type in activeAspects and
 * replaced from allObjectAspects, which is keyed by concrete type. One ServiceConditionsMonitors
 * serves the object across cache cycles: ReleaseCache stops and drops every monitor, and
 * InitializeCache only reactivates the object.
 */
using System;
using System.Collections.Generic;
using Core.GameLogic.Morphing;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Scripts.Core.GameLogic.Aspects.Conditions;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    /// <summary>
    /// The IGameObject members of a standalone object: active aspects by type, condition monitors
    /// and the cache. A standalone object never morphs.
    /// </summary>
    public partial class StandaloneGameObject
    {
        private readonly ServiceConditionsMonitors serviceConditionsMonitor = new ServiceConditionsMonitors();

        public bool IHaveAspect<TAspect>() where TAspect : IAspect
        {
            // True only when TAspect is the interface type used as a key, not a concrete aspect
            // class.
            return activeAspects.ContainsKey(typeof(TAspect));
        }

        /// <summary>
        /// Makes the aspect of realisationType the active one for interfaceType, like the generic
        /// overload does.
        /// </summary>
        public void SetActiveAspect(Type interfaceType, Type realisationType)
        {
            // The interface must already have an active slot and the realisation must be among the
            // object's aspects; otherwise it logs and changes nothing.
            if (!activeAspects.ContainsKey(interfaceType) || !allObjectAspects.ContainsKey(realisationType))
            {
                Debug.LogError("Don't find aspect " + realisationType + " for interface " + interfaceType);
                return;
            }

            var oldActiveAspect = activeAspects[interfaceType];
            var newActiveAspect = allObjectAspects[realisationType];
            if (oldActiveAspect == newActiveAspect)
            {
                return;
            }

            // The new aspect is started before the old one is stopped; picking the current one
            // again returned above without a restart.
            activeAspects[interfaceType] = newActiveAspect;
            newActiveAspect.AllAspectsStarted();
            SwitchActiveAspect(oldActiveAspect, newActiveAspect);
            StartOrStopAspect(newActiveAspect, true);
            StartOrStopAspect(oldActiveAspect, false);
        }

        /// <summary>
        /// Morphing does nothing here: Morph gives null, DeMorph gives this object and the stack
        /// reads as empty.
        /// </summary>
        public void SetMorphStack(Stack<MorphingObject> stack, float startMorphingTime, float morphingTime)
        {
        }

        public IGameObject Morph(GameObjectConfig to, float time, MorphOption morphOption)
        {
            return null;
        }

        public IGameObject DeMorph()
        {
            return this;
        }

        public bool IsMorphingStackNotEmpty()
        {
            return false;
        }

        public void InitializeCache()
        {
            gameObject.SetActive(true);
        }

        public void ReleaseCache()
        {
            serviceConditionsMonitor.Clear();
            gameObject.SetActive(false);
        }

        public void AddConditionMonitorAction(IConditionMonitor conditionMonitor, IAction action, bool status, bool oneUse)
        {
            serviceConditionsMonitor.AddMonitor(conditionMonitor, action, status, oneUse);
        }

        /// <summary>
        /// An empty list binds nothing, so the monitor is not registered at all.
        /// </summary>
        public void AddConditionMonitorActions(IConditionMonitor conditionMonitor, List<IAction> actions, bool status, bool oneUse)
        {
            foreach (var action in actions)
            {
                serviceConditionsMonitor.AddMonitor(conditionMonitor, action, status, oneUse);
            }
        }

        public void RemoveConditionMonitor(IConditionMonitor conditionMonitor)
        {
            serviceConditionsMonitor.RemoveMonitor(conditionMonitor);
        }
    }
}
