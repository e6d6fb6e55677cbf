/*
 * Declares an action config with one serialized string field, SoundId, edited through the
 * SerializeField and SerializeFieldName attributes; its Use override receives the process context.
 */
using Core.Shared.GameLogic.Aspects;
using UnityEngine;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.ComplexValue;

namespace Core.Shared.GameLogic.GameObjects.Actions
{
    [SerializeConfigInfo("Конфиг экшена, шлющего клиенту необходимость воспроизвести звук")]
    public class SendClientPlaySourceActionConfig : ActionConfig
    {
        [SerializeField]
        [SerializeFieldName("ContextPriceName", "Имя контекста, в которое будет запихивать взятое из аспекта значение стоимости элемента")]
        public string SoundId;

		public override void Use(ProcessContext processContext)
		{
        }
    }
}
