/*
 * Configures a damage affector with a fixed Damage value and a ComplexFloatData, a tick interval,
 * and flags for the owner's damage modifier, perks and user-object damage. It also has an optional
 * tag for the damage context. CreateAffector builds a DamageAffector from this config alone.
 */
using Core.Shared.ComplexValue;
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
	[CreateAssetMenu(fileName = "DamageAffectorConfig", menuName = "Configs/AffectorsConfigs/DamageAffectorConfig")]
	[System.Serializable]
	[SerializeConfigInfo("Аффектор наносящий урон.")]
	public class DamageAffectorConfig : AffectorConfig
	{
		[SerializeFieldName("Damage", "Наносимый урон")]
		[SerializeField]
		public float Damage;
		
		[SerializeFieldName("UseFireModificator", "Определяет, влияет ли модификатор урона владельца на колличество урона")]
		[SerializeField]
		public bool UseFireModificator;

		/// <summary>
		/// The label reads IsAffectPerks while the field is IsAffectedByPerks. Unity stores the
		/// value under the field name.
		/// </summary>
		[SerializeFieldName("IsAffectPerks", "Определяет, воздействуют ли перки на данный аффектор")]
		[SerializeField]
		public bool IsAffectedByPerks;
		
		[SerializeFieldName("DamageUserObject", "Будем ли мы дамажить от юзер обжекта")]
		[SerializeField]
		public bool IsDamageUserObject;
		
		public ComplexFloatData DamageData = new ComplexFloatData();

		
		/// <summary>
		/// Defaults to 1.0, which the description calls the interval between hits.
		/// </summary>
		[SerializeField]
		[SerializeFieldName("Time Tick", "Время, раз в которое будет наносится урон")]
		public float TimeTick = 1.0f;

		/// <summary>
		/// Empty by default, which the description says adds no tag to the damage context.
		/// </summary>
		[SerializeFieldName("TagToContext", "тэг, который нужно класть в контекст дамага, если пустой, то ничего не добавляем")]
		[SerializeField]
		public string TagToContext = string.Empty;

		
		protected override IAffector CreateAffector(IGameObject target)
		{
			return new DamageAffector(this);
		}
	}
}
