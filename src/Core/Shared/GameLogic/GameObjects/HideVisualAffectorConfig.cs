/*
 * Two flags, both true by default, choose whether the affector hides the object's visual and its
 * health bar. CreateAffector is one of the two in this set that passes owner on, building
 * HideVisualAffector from both the config and owner.
 */
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
	[CreateAssetMenu(fileName = "HideVisualAffector", menuName = "Configs/AffectorsConfigs/Other/HideVisualAffector")]
	[System.Serializable]
	[SerializeConfigInfo("Аффектор который будет скрывать визуал")]
	public class HideVisualAffectorConfig : AffectorConfig
	{
		[SerializeField]
		[SerializeFieldName("IsHideVisual", "скрываем визуал, то есть персонажа партиклы на нем - для всех")]
		public bool IsHideVisual = true;
		[SerializeField]
		[SerializeFieldName("IsHideHealthBar", "скрываем хелс бар")]
		public bool IsHideHealthBar = true;
		
		protected override IAffector CreateAffector(IGameObject owner)
		{
			return new HideVisualAffector(this, owner);
		}
	}
}
