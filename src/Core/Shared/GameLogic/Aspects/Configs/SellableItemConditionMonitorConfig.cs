/*
 * Pairs a monitor that tracks whether its caster has been sold with the config asset that creates
 * it. StartMonitoring caches the caster's ISellableAspect and subscribes to OnSold, and each sale
 * triggers UpdateCondition. StopMonitioring unsubscribes from the same cached aspect instance.
 */
using System;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using Scripts.Core.GameLogic.Aspects.Conditions;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
	public class SellableItemConditionMonitor : ConditionMonitor<SellableItemConditionMonitorConfig>
	{
		private ISellableAspect sellableAspect;

		public SellableItemConditionMonitor(SellableItemConditionMonitorConfig config) : base(config)
		{
		}

		/// <summary>
		/// Reads IsSold from the cached aspect, so it returns false before StartMonitoring runs and
		/// whenever the caster has no sellable aspect.
		/// </summary>
		public override bool GetCondition()
		{
			if (sellableAspect != null)
			{
				return sellableAspect.IsSold;
			}

			return false;
		}

		protected override void StartMonitoring()
		{
			sellableAspect = Caster.GetActiveAspect<ISellableAspect>();
			if (sellableAspect != null)
			{
				sellableAspect.OnSold += OnSold;
			}
		}

		protected override void StopMonitioring()
		{
			if (sellableAspect != null)
			{
				sellableAspect.OnSold -= OnSold;
			}
		}

		private void OnSold()
		{
			UpdateCondition();
		}
	}

	[Serializable]
	[CreateAssetMenu(fileName = "SellableItemConditionMonitorConfig", menuName = "Configs/ConditionMonitors/SellableItemConditionMonitorConfig")]
	public class SellableItemConditionMonitorConfig : ConditionMonitorConfig
	{
		public override IConditionMonitor Create(IGameObject owner)
		{
			return new SellableItemConditionMonitor(this);
		}
	}
}
