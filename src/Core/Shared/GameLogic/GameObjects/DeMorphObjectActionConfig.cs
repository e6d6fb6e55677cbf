/*
 * Holds editor-set data for reverting an object along its morph stack: a sifter for the target and
 * follow-up actions tagged ObjectIsCreated.
 */
using System;
using Core.GameLogic;
using Core.Shared.GameLogic.Aspects;

namespace Core.Shared.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo("Экшен, превращает объект обратно по стеку превращений")]
    [ItsCreateIGameObject]
    public class DeMorphObjectActionConfig : ActionConfig
    {
        /// <summary>
        /// Context sifter selecting the object whose morph is reverted.
        /// </summary>
        [UnityEngine.SerializeField]
        [SerializeFieldName("TargetObject", "Сифтер для вытягивания объекта, который нужно морфировать")]
        public ContextSiftterIGameObjectConfig TargetObject;

        /// <summary>
        /// Tagged ObjectIsCreated, so the editor treats these actions as following object creation.
        /// </summary>
        [SerializeFieldName("Post Create Actions", "Действия после создания обьекта")]
        [ObjectIsCreated]
        [UnityEngine.SerializeField]
        public ActionConfig[] PostCreateActions;

        public override void Use(ProcessContext processContext)
        {
        }
    }
}
