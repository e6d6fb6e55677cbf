/*
 * Configures an affector that, per its description, stops shooting. It has a DisableType choice, a
 * flag for skills and a Force flag, and CreateAffector turns it into a DisableAttackAffector.
 */
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
	[CreateAssetMenu(fileName = "DisableAttackAffectorConfig", menuName = "Configs/AffectorsConfigs/DisableAttackAffectorConfig")]
	[System.Serializable]
	[SerializeConfigInfo(" Аффектор, который не дает стрелять, отключает стрельбу")]
	public class DisableAttackAffectorConfig : AffectorConfig
	{
		/// <summary>
		/// The values are explicit and not consecutive (0, 2, 10). Unity stores enums as their
		/// numbers, so saved assets keep their meaning only while these numbers stay as they are.
		/// </summary>
		public enum DisableType
		{
			DisableAttack = 0,
			DisableAttackAndRotation = 2,
			NoDisableAttack = 10,
		}
		
		[SerializeField]
		[SerializeFieldName("DisableAttackType")]
		public DisableType DisableAttackType;

		[SerializeField]
		[SerializeFieldName("DisableSkills", "Если true - то скилы не доступны")]
		public bool DisableSkills;

		[SerializeField]
		[SerializeFieldName("Force")]
		public bool Force;

		protected override IAffector CreateAffector(IGameObject target)
		{
			return new DisableAttackAffector(this);
		}

		
	}
}
