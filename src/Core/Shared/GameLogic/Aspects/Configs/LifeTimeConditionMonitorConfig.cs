/*
 * Monitor config holding lifetime settings: a plain LifeTime float, a ComplexFloatData and the
 * ValueWhenLife flag. It builds a LifeTimeConditionMonitor from itself, which gives the monitor
 * access to these settings.
 */
using System;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using Scripts.Core.GameLogic.Aspects.Conditions;
using UnityEngine;
using Core.Shared.ComplexValue;

namespace Core.Shared.GameLogic.Aspects.Configs
{
	/// <summary>
	/// Проверяет время жизни
	/// </summary>
	[Serializable]
	[CreateAssetMenu(fileName = "LifeTimeConditionMonitorConfig", menuName = "Configs/ConditionMonitors/LifeTimeConditionMonitorConfig")]
	public class LifeTimeConditionMonitorConfig : ConditionMonitorConfig
	{
		[SerializeField]
		public bool ValueWhenLife;

		[SerializeField]
		public float LifeTime;

		public ComplexFloatData LifeTimeData = new ComplexFloatData();
		
		public override IConditionMonitor Create(IGameObject owner)
		{
			return new LifeTimeConditionMonitor(this);
		}
	}
}
