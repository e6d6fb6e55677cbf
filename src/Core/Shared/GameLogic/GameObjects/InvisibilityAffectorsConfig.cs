/*
 * Config with no fields of its own that, per its description, makes its object invisible.
 * CreateAffector builds an InvisibilityAffector from it.
 */
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
	[CreateAssetMenu(fileName = "InvisibilityAffectorsConfig", menuName = "Configs/AffectorsConfigs/InvisibilityAffectorsConfig")]
	[System.Serializable]
	[SerializeConfigInfo("Аффектор включающий невидимость объекту")]
	public class InvisibilityAffectorsConfig : AffectorConfig
	{
		protected override IAffector CreateAffector(IGameObject target)
		{
			return new InvisibilityAffector(this);
		}
	}
}
