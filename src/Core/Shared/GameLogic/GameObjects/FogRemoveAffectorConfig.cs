/*
 * Per its description, configures an affector that clears the whole fog of war for the team of the
 * unit it is on. CreateAffector builds a FogRemoveAffector from it.
 */
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
	[CreateAssetMenu(fileName = "FogRemoveAffector", menuName = "Configs/AffectorsConfigs/FogRemoveAffector")]
	[System.Serializable]
	[SerializeConfigInfo("Аффектор Рассеивающий весь туман войны, для команды юнита на котором весит")]
	public class FogRemoveAffectorConfig : AffectorConfig
	{
		public bool UseCasterTeam;
		
		protected override IAffector CreateAffector(IGameObject target)
		{
			return new FogRemoveAffector(this);
		}
	}
}
