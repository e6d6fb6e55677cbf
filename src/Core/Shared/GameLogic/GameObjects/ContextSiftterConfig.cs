/*
 * Abstract ScriptableObject bases for config assets that pull a value out of a ProcessContext.
 * Concrete subclasses implement Evaluate.
 */
using System;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo("Конфиг получаемого объекта из контекста")]
    public abstract class ContextSiftterConfig : ScriptableObject
    {
    }

    [Serializable]
    public abstract class ContextSiftterIGameObjectConfig : ContextSiftterConfig,
                                                            IContextSift<IGameObject>
    {
        public abstract IGameObject Evaluate(ProcessContext context);
    }

    /// <summary>
    /// Unlike the IGameObject variant above, this one yields a GameObjectConfig rather than a live
    /// object.
    /// </summary>
    [Serializable]
    public abstract class ContextSiftterCustomIGameObjectElement : ContextSiftterConfig,
                                                                   IContextSift<GameObjectConfig>
    {
        public abstract GameObjectConfig Evaluate(ProcessContext context);
    }
}
