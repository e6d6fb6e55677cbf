/*
 * Holds editor-set data for changing an object's direction: who to turn, by int id, two sifters
 * for the direction source and an inverse flag. Use runs each PostCreateActions entry directly,
 * with the same context and in array order.
 */
using System;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo("Экшен с помощью которого моментально можно изменить дирекшен")]
    public class ChangeDirectionActionConfig : ActionConfig
    {
        /// <summary>
        /// Plain int object id; ShowObjectId lets the editor display it as an object.
        /// </summary>
        [SerializeFieldName("WhoId", "Кому мы будем изменять дирекшен")]
        [SerializeField]
        [ShowObjectId]
        public int WhoId;

        [SerializeFieldName("ObjectDirection", "Дирекшен который нужно установить ")]
        [SerializeField]
        public ContextSiftterIGameObjectConfig ObjectDirection;

        [SerializeField]
        [SerializeFieldName("CustomObjectDirection", "Дирекшен который нужно установить ")]
        public CustomIGameObjectSifterConfig CustomObjectDirection;

        /// <summary>
        /// Flag choosing the direction opposite to the source object.
        /// </summary>
        [SerializeFieldName("InverseDirectionObject", "Будем бурать обратный дирекшен относительно объекта?")]
        [SerializeField]
        public bool InverseDirectionObject;

        [SerializeFieldName("Post Create Actions", "Действия после создания обьекта")]
        [ObjectIsCreated]
        [SerializeField]
        public ActionConfig[] PostCreateActions;
        
        public override void Use(ProcessContext processContext)
        {
            // PostCreateActions must be non-null; an empty array runs nothing. Each entry's Use is
            // called directly rather than through ActionConfig.InvokeActions.
            foreach (var actionConfig in PostCreateActions)
                actionConfig.Use(processContext);
        }
    }
}
