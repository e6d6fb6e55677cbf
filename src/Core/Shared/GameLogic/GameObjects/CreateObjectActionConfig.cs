/*
 * Template for actions that create objects. The sealed Use runs PreCreateObjectActions, asks the
 * subclass's CreateObject for the new object, then adds it to a context and runs PostCreateActions
 * on that context. UseCopyContext selects whether that context is a Clone of the caller's or the
 * caller's own context. Sealing Use fixes this order for every subclass, which supplies only the
 * creation step.
 */
using System;
using Core.GameLogic.GameObjects;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    public abstract class CreateObjectActionConfig : ActionConfig
    {
        [SerializeFieldName("Pre Create Actions", "Действия до создания обьекта")]
        [SerializeField]
        public ActionConfig[] PreCreateObjectActions;

        [SerializeFieldName("Object Config", "Конфиг создаваемого объекта")]
        [SerializeField]
        public GameObjectConfig CreatedObjectConfig;

        /// <summary>
        /// ContextSiftterIGameObjectConfig source of rotation; subclasses decide how it ranks
        /// against CustomIGameObjectRotation.
        /// </summary>
        [SerializeField]
        [SerializeFieldName("Rotation Siftter", "Сифтер поворота, в которой будет создаваться объект")]
        public ContextSiftterIGameObjectConfig ObjectRotation;

        [SerializeFieldName("CustomIGameObjectRotation", "Сифтер поворота, в которой будет создаваться объект")]
        [SerializeField]
        public CustomIGameObjectSifterConfig CustomIGameObjectRotation;
        
        [ObjectIsCreated]
        [SerializeFieldName("Post Create Actions", "Действия после создания обьекта")]
        [SerializeField]
        public ActionConfig[] PostCreateActions;
        
        /// <summary>
        /// When true, the created object and post actions use a cloned context instead of extending
        /// the caller's.
        /// </summary>
        [SerializeFieldName("UseCopyContext", "Использовать ли копию контекста")]
        [SerializeField]
        public bool UseCopyContext;

        /// <summary>
        /// The only step subclasses provide; they read CreatedObjectConfig and the rotation sifters
        /// as needed.
        /// </summary>
        protected abstract IGameObject CreateObject(ProcessContext context);

        public sealed override void Use(ProcessContext context)
        {
            // Pre actions run before CreateObject, so context entries they add are visible during
            // creation.
            ActionConfig.InvokeActions(context, PreCreateObjectActions);

            var rawObject = CreateObject(context);

            if (rawObject == null)
            {
                Debug.LogError("It's critical bug. Check this");
            }
            // The cloned branch adds the object to the clone only; the else branch adds it to the
            // caller's context, where later actions in the same chain can also see it.
            if (UseCopyContext)
            {
                var newContext = context.Clone();
                newContext.Add(rawObject);
                ActionConfig.InvokeActions(newContext, PostCreateActions);
            }
            else
            {
                context.Add(rawObject);
                ActionConfig.InvokeActions(context, PostCreateActions);
            }
        }
    }
}
