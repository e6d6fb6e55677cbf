using Core.Shared.Configs;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects.Interfaces;
using Core.Shared.GameLogic.Shops;
using Core.Shared.GameLogic.Shops.BaseShop;
using Core.Shared.GameLogic.Shops.Configs;
using UnityEngine;
using Core.Shared.ContextWrapper;
using Core.Shared.Event;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.Aspects.Monitors;
using Core.Shared.Shared.GameLogic.Aspects;
using Core.Shared.ComplexValue;
using Core.Shared.Models.Messages;
using Core.Shared.Peers;

namespace Core.Shared.GameLogic.GameObjects.Actions
{
    /// <summary>
    /// Meant to tell the client to play the sound SoundId; Use is empty.
    /// </summary>
    [SerializeConfigInfo("Конфиг экшена, шлющего клиенту необходимость воспроизвести звук")]
    public class SendClientPlaySourceActionConfig : ActionConfig
    {
        [SerializeField]
        [SerializeFieldName("ContextPriceName", "Имя контекста, в которое будет запихивать взятое из аспекта значение стоимости элемента")]
        public string SoundId;

		/// <summary>
		/// Nothing is sent to the client, so SoundId currently has no effect.
		/// </summary>
		public override void Use(ProcessContext processContext)
		{
        }
    }
}
