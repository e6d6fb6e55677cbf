/*
 * Config with no fields of its own for an affector that, per its description, heals monsters.
 * CreateAffector builds a MonsterHealAffector from it and ignores target.
 */
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
	[CreateAssetMenu(fileName = "MonsterHealAffectorConfig", menuName = "Configs/AffectorsConfigs/MonstersAffectors/MonsterHealAffectorConfig")]
	[System.Serializable]
	[SerializeConfigInfo("Аффектор лечащий монстров")]
	public class MonsterHealAffectorConfig : AffectorConfig
	{
		protected override IAffector CreateAffector(IGameObject target)
		{
			return new MonsterHealAffector(this);
		}
	}
}
