/*
 * Holds editor-set data for an action that builds an object from a config pulled out of the
 * context: a sifter for that config, a sifter for the owner, and follow-up actions tagged
 * ObjectIsCreated.
 */
using System;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.GameObjects;

namespace Core.Shared.GameLogic.GameObjects.Actions
{
    [Serializable]
    [SerializeConfigInfo("Конфиг, который берётся экшеном, собздающим объекты по переданномой в контекст информации")]
    [ItsCreateIGameObject]
    public class CreateObjectByIdActionConfig : ActionConfig
    {
        /// <summary>
        /// Resolves the config element from the context, so the created object's type depends on
        /// context contents.
        /// </summary>
        [UnityEngine.SerializeField]
        [SerializeFieldName("TargetConfig", "Сифтер для вытягивания конфига, по которому создаётся объект")]
        public ContextSiftterCustomIGameObjectElement TargetConfig;

        [SerializeFieldName("Owner", "Сифтер, из которого берётся овнер")]
        [UnityEngine.SerializeField]
        public ContextSiftterIGameObjectConfig Owner;

        /// <summary>
        /// Tagged ObjectIsCreated, marking these actions as ones that run with the new object
        /// available.
        /// </summary>
        [ObjectIsCreated]
        [SerializeFieldName("ActionConfigs", "Список действий, которые выполнятся по созданию объекта")]
        [UnityEngine.SerializeField]
        public ActionConfig[] ActionConfigs;

        public override void Use(ProcessContext processContext)
        {
        }
    }
}
