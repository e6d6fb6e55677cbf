/*
 * Monitor config that builds a HealthConditionMonitor from itself. Only Create is overridden, so
 * the inherited And over Conditions and the base default of true apply unchanged.
 */
using System;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using Scripts.Core.GameLogic.Aspects.Conditions;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
	/// <summary>
	/// Монитор регистрирует события на изменения здоровья
	/// </summary>
	[Serializable]
	[CreateAssetMenu(fileName = "HealthConditionMonitorConfig", menuName = "Configs/ConditionMonitors/HealthConditionMonitorConfig",order = 1)]
	public class HealthConditionMonitorConfig : ConditionMonitorConfig
	{
		
		public override IConditionMonitor Create(IGameObject owner)
		{
			return new HealthConditionMonitor(this);
		}
	}
}
