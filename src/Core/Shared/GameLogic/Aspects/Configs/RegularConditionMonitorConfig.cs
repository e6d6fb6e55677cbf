/*
 * Monitor config that builds a RegularConditionMonitor from itself. Evaluation stays the inherited
 * And over Conditions, with a default of true when the list is empty.
 */
using System;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using Scripts.Core.GameLogic.Aspects.Conditions;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
	/// <summary>
	/// Создаем монитор который обновляет свое состояние каждый кадр
	/// </summary>
	[Serializable]
	[CreateAssetMenu(fileName = "RegularConditionMonitorConfig", menuName = "Configs/ConditionMonitors/RegularConditionMonitorConfig", order = 1)]
	[SerializeConfigInfo("Монитор обновляет своё состояние каждый кадр.")]
	public class RegularConditionMonitorConfig : ConditionMonitorConfig
	{
		public override IConditionMonitor Create(IGameObject owner)
		{
			return new RegularConditionMonitor(this);
		}
	}
}
