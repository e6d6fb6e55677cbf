/*
 * Config with no fields of its own for an affector that, per its description, hides guns on the
 * client. CreateAffector passes both this config and owner to HideWeaponAffector.
 */
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
	[CreateAssetMenu(fileName = "HideWeaponAffector", menuName = "Configs/AffectorsConfigs/Other/HideWeaponAffector")]
	[System.Serializable]
	[SerializeConfigInfo("аффектор, который на клиенте прячет пушки")]
	public class HideWeaponAffectorConfig : AffectorConfig
	{
		protected override IAffector CreateAffector(IGameObject owner)
		{
			return new HideWeaponAffector(this, owner);
		}
	}
}
