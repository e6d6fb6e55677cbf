/*
 * Data for the on-death money aspect. It holds a default amount plus MoneysForGroup entries, each
 * tying a set of killer object groups to an amount.
 */
using System;
using Core.Shared.GameLogic.Aspects.Configs;
using Shared.Core.Groups;
using UnityEngine;

namespace Core.GameLogic.Aspects
{
	[Serializable]
	public class MoneysForGroup
	{
		public ObjectGroup[] KillersGroups;
		public int MoneyCount;
	}
	
	[CreateAssetMenu(fileName = "MoneyAdderOnDeathAspect", menuName = "Configs/AspectConfigs/MonstersConfigs/MoneyAdderOnDeathAspect")]
	[System.Serializable]
	public class MoneyAdderOnDeathAspectConfig : AspectConfigBase<IMoneyAdderOnDeath, Monsters.MoneyAdderOnDeathAspect>
	{
		public int DefaultMoneysCount;
		public MoneysForGroup[] GroupMoneys;
	}
}
