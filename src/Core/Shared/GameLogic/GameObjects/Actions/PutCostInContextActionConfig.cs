/*
 * Declares an action config whose state is three editor fields marked with SerializeField and
 * SerializeFieldName. They are a context key string, a sifter over the process context that picks
 * a game-object element, and an array of further ActionConfig entries, so configs of this kind can
 * nest into trees.
 */
using UnityEngine;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Aspects.TrapAspects;
using Core.Shared.ComplexValue;

namespace Core.Shared.GameLogic.GameObjects.Actions
{
    [SerializeConfigInfo("Конфиг экшена, запихивающего в контекст стоимость объекта")]
    public class PutCostInContextActionConfig : ActionConfig
    {
        [SerializeField]
        [SerializeFieldName("ContextPriceName", "Имя контекста, в которое будет запихивать взятое из аспекта значение стоимости элемента")]
        public string ContextPriceName;

        [SerializeField]
        [SerializeFieldName("Target", "Цель, из которой берётся необходимый конфиг")]
        public ContextSiftterCustomIGameObjectElement Target;

        [SerializeField]
        [SerializeFieldName("ActionConfigs", "Список действий, которые выполнятся по окончанию")]
        public ActionConfig[] ActionConfigs;

		public override void Use(ProcessContext processContext)
		{
        }
    }
}
