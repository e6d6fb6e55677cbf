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
    /// Meant to take the price stored under ContextPriceName from the Target's money.
    /// </summary>
    [SerializeConfigInfo("Конфиг на отнимание денег у персонажа")]
    public class SubstractMoneysActionConfig : ActionConfig
    {
        [SerializeField]
        [SerializeFieldName("ContextPriceName", "Имя контекста, в которое будет запихивать взятое из аспекта значение стоимости элемента, которое мы будем отнимать")]
        public string ContextPriceName;

        [SerializeField]
        [SerializeFieldName("Target", "Цель, из которой берётся необходимый конфиг")]
        public ContextSiftterIGameObjectConfig Target;

		/// <summary>
		/// Empty body: no money is taken, so any purchase that uses this step goes unpaid.
		/// </summary>
		public override void Use(ProcessContext processContext)
		{
			
        }
    }
}
