/*
 * Asset holding settings for the tutorial long-range damage module; Create builds a
 * TutorialLongRangeDamageModule bound to this config, the gun, its owner and the damage modifier.
 */
using UnityEngine;

namespace Core.GameLogic.Guns
{
	[System.Serializable]
	[CreateAssetMenu(fileName = "TutorialLongRangeDamageModuleConfig", menuName = "Configs/GunsConfigs/DamageModules/TutorialLongRange", order = 1)]
	public class TutorialLongRangeDamageModuleConfig : GunDamageModuleConfig
	{
		[Tooltip(" Угл разброса  по горизонтали. относительн напрпавления. т.е. это половина полного угла разброса.")]
		[SerializeField]
		public float SpreadAngle;
		
		public override GunDamageModule Create(IGun gun, Shared.GameLogic.GameObjects.IGameObject owner, float damageModificator)
		{
			return new TutorialLongRangeDamageModule(this, gun, owner, damageModificator);
		}
	}
}
