/*
 * Condition backed by a ComplexBoolData that is resolved per caster user id into a reusable
 * ComplexBoolValue; the current value of that ComplexBoolValue is the result.
 */
using System;
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects.Configs;
using Core.Shared.GameLogic.GameObjects;
using Scripts.Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.Configs
{
	[Serializable]
	[CreateAssetMenu(fileName = "UpgradableConditionConfig", menuName = "Configs/Condition/UpgradableConditionConfig")]
	[SerializeConfigInfo("Условия для прокачки")]
	public class UpgradableConditionConfig : ConditionConfig
	{
		public ComplexBoolData UpgradeData = new ComplexBoolData()
		{
			BaseValue = false
		};
		
		/// <summary>
		/// A single instance per asset is shared by every call, so each call must Release it before
		/// the next InitializeValue.
		/// </summary>
		private ComplexBoolValue upgradeValue =
			new ComplexBoolValue(false, true, null);

		public override bool GetCondition(IGameObject caster, IGameObject target)
		{
			// Expects a non-null caster, since its UserId is read directly.
			upgradeValue.InitializeValue(UpgradeData, caster.UserId);
			if (upgradeValue.CurrentValue)
			{
				// Released on both paths so the shared value is free for the next call.
				upgradeValue.Release();
				return true;
			}

			upgradeValue.Release();
			return false;
		}
	}
}
