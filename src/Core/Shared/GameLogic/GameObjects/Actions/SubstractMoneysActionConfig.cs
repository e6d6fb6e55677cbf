/*
 * Declares an action config with two editor-exposed fields. ContextPriceName is a string key, and
 * Target is a ContextSiftterIGameObjectConfig, the sifter kind that the other actions here
 * evaluate against the process context to get an IGameObject.
 */
using Core.Shared.GameLogic.Aspects;
using UnityEngine;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.ComplexValue;

namespace Core.Shared.GameLogic.GameObjects.Actions
{
    [SerializeConfigInfo("Конфиг на отнимание денег у персонажа")]
    public class SubstractMoneysActionConfig : ActionConfig
    {
        [SerializeField]
        [SerializeFieldName("ContextPriceName", "Имя контекста, в которое будет запихивать взятое из аспекта значение стоимости элемента, которое мы будем отнимать")]
        public string ContextPriceName;

        [SerializeField]
        [SerializeFieldName("Target", "Цель, из которой берётся необходимый конфиг")]
        public ContextSiftterIGameObjectConfig Target;

		public override void Use(ProcessContext processContext)
		{
			
        }
    }
}
