/*
 * An action that creates an object from a GameObjectConfig, together with an array of condition
 * monitors and an array of actions.
 */
using Core.Shared.GameLogic.Aspects.Configs;
using Scripts.Core.GameLogic.Aspects.Conditions;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    public interface ICreateObjectAction
    {
        GameObjectConfig CreatedObjectConfig { get; }
        IConditionMonitor[] ConditionMonitors { get; }
        IAction[] CondidionActions { get; }
    } 
}
