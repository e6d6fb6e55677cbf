/*
 * Abstract base for actions stored as ScriptableObject assets. Each subclass implements Use on a
 * ProcessContext. Static helpers run lists of actions and resolve a game object, first through a
 * sifter and then by id from the context.
 */
using System;
using System.Collections.Generic;
using Core.Shared.GameLogic.Aspects;
using Shared.UnityHelpers.Collections;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo("Конфиг действия, Содержит в себе и саму реализцию действия.")]
    public abstract class ActionConfig : ScriptableObject, IAction
    {
        public abstract void Use(ProcessContext processContext);

        /// <summary>
        /// A null list is a no-op, and null entries are skipped through InvokeAction.
        /// </summary>
        protected static void InvokeActions(ProcessContext context, IEnumerable<IAction> actions)
        {
            if (actions == null) return;
            foreach (var action in actions)
                InvokeAction(context, action);
        }

        protected static void InvokeAction(ProcessContext context, IAction action)
        {
            if (action == null) return;
            action.Use(context);
        }

        /// <summary>
        /// The sifter result wins when present. Otherwise, or when the sifter yields null, the
        /// context is queried with the id as a string, e.g. 3 becomes key "3", with null as the
        /// default.
        /// </summary>
        public static IGameObject GetObject(ProcessContext context, ContextSiftterIGameObjectConfig sifter, int objectId)
        {
            var result = sifter == null ? null : sifter.Evaluate(context);
            if (result == null) result = context.Get<IGameObject>(objectId.ToString(), null);

            return result;
        }
    }
}
