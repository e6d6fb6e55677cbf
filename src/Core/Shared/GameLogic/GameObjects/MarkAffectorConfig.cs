/*
 * Configures an affector that, per its description, puts the listed affectors on the last target
 * that took damage. CreateAffector builds a MarkAffector from the config alone.
 */
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
	[CreateAssetMenu(fileName = "MarkAffector", menuName = "Configs/AffectorsConfigs/Other/MarkAffector")]
	[System.Serializable]
	[SerializeConfigInfo("аффектор, который навешивает на последнюю цель по которой был нанесен урон афектор")]
	public class MarkAffectorConfig : AffectorConfig
	{
		
		[Core.Shared.GameLogic.Aspects.SerializeFieldName("AffectorConfigs", "аффекторы, которые накладываются на чувака по которому был нанесен урон")]
		[SerializeField]
		public AffectorConfig[] AffectorConfigs;

		/// <summary>
		/// Per its description, when this id is set the affectors are applied only for that weapon.
		/// </summary>
		[SerializeField]
		[SerializeFieldName("OnlyForGunPlayFabId", "если указать - то налаживаться будет только для этого оружия.")]
		public string OnlyForGunPlayFabId;


		protected override IAffector CreateAffector(IGameObject owner)
		{
			return new MarkAffector(this);
		}
	}
}
