/*
 * Holds editor-set data for destroying an object: a destroy mode and a sifter that picks the
 * target object from the context.
 */
using System;
using Core.Shared.GameLogic.Aspects;

namespace Core.Shared.GameLogic.GameObjects.Actions
{
    /// <summary>
    /// Later actions in the chain still show the object in the skill editor.
    /// </summary>
    [Serializable]
    [SerializeConfigInfo("Уничтожает обьект. ВАЖНО: далее по цепочке обьект будет всё ещё отображаться скил-эдитором!")]
    public class DestroyObjectActionConfig : ActionConfig
    {
        [UnityEngine.SerializeField]
        public DestroyObjectActionType DestroyType;

        [SerializeFieldName("TargetForDestroy", "Сифтер для вытягивания обьекта который мы будем уничтожать")]
        [UnityEngine.SerializeField]
        public ContextSiftterIGameObjectConfig TargetForDestroy;

        public override void Use(ProcessContext processContext)
        {
        }
    }
}
