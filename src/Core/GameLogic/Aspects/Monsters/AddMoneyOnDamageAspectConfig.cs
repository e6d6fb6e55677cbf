/*
 * Config for AddMoneyOnDamageAspect, exposed as IMoneyAdderOnDamage, with two numbers: an amount
 * of money and a damage value.
 */
using Core.Shared.GameLogic.Aspects.Configs;
using UnityEngine;

namespace Core.GameLogic.Aspects.Monsters
{
	[CreateAssetMenu(
		fileName = "AddMoneyOnDamageAspectConfig",
		menuName = "Configs/AspectConfigs/MonstersConfigs/AddMoneyOnDamageAspectConfig")]
	[System.Serializable]
	public class AddMoneyOnDamageAspectConfig : AspectConfigBase<IMoneyAdderOnDamage, AddMoneyOnDamageAspect>
	{
		public int MoneysCount;
		public float NecessaryDamage;
	}
}
