/*
 * Config with no fields of its own. CreateAffector builds a FlyAffector from it and ignores owner.
 */
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
	[CreateAssetMenu(fileName = "FlyAffector", menuName = "Configs/AffectorsConfigs/Other/FlyAffector")]
    [System.Serializable]
	public class FlyAffectorConfig : AffectorConfig
	{
		protected override IAffector CreateAffector(IGameObject owner)
		{
			return new FlyAffector(this);
		}
	}
}
