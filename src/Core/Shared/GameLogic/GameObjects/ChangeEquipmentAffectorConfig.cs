/*
 * Holds an old and a new skill id for ChangeEquipmentAffector, which CreateAffector builds from
 * this config. The affector hands the config to its BaseAffector<ChangeEquipmentAffectorConfig>
 * base constructor. It overrides that base's start, update and dispose hooks.
 */
using Core.GameLogic.Aspects;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
	[CreateAssetMenu(fileName = "ChangeEquipmentAffector", menuName = "Configs/AffectorsConfigs/Other/ChangeEquipmentAffector")]
	[System.Serializable]
	public class ChangeEquipmentAffectorConfig : AffectorConfig
	{
		/// <summary>
		/// Both ids are plain strings with no default and are set per asset in the inspector.
		/// </summary>
		[SerializeField]
		[SerializeFieldName("OldSkillId", "ид старого скила")]
		public string OldSkillId;

		[SerializeField]
		[SerializeFieldName("NewSkillId", "ид нового скила")]
		public string NewSkillId;
		
		protected override IAffector CreateAffector(IGameObject owner)
		{
			return new ChangeEquipmentAffector(this);
		}
	}

    public class ChangeEquipmentAffector : BaseAffector<ChangeEquipmentAffectorConfig>
    {
        private IEquipmentAspect equipmentAspect;

        public ChangeEquipmentAffector(ChangeEquipmentAffectorConfig config) : base(config)
        {
        }

        protected override void CustomStart()
        {
        }

        protected override void CustomUpdate()
        {
        }

        protected override void CustomDispose()
        {
        }
    }
}
