/*
 * Asset for tutorial sword damage. DamageAngle is the largest angle between the owner's facing and
 * a target that TryDamageTarget still accepts, and Create builds a TutorialSwordDamageModule bound
 * to this config.
 */
using UnityEngine;

namespace Core.GameLogic.Guns
{
	[System.Serializable]
	[CreateAssetMenu(fileName = "TutorialSwordDamageModuleConfig", menuName = "Configs/GunsConfigs/DamageModules/TutorialSwordDamageModuleConfig", order = 1)]
	public class TutorialSwordDamageModuleConfig : GunDamageModuleConfig
	{
		[SerializeField]
		public float DamageAngle;
		
		public override GunDamageModule Create(IGun gun, Shared.GameLogic.GameObjects.IGameObject owner, float damageModificator)
		{
			return new TutorialSwordDamageModule(this, gun, owner, damageModificator);
		}
	}
}
