/*
 * Lists affector tags that, per its description, mark which affectors get removed. CreateAffector
 * builds an ImmuneAffector from this config alone.
 */
using Core.Shared.GameLogic.Aspects;
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
	[CreateAssetMenu(fileName = "ImmuneAffectorConfig", menuName = "Configs/AffectorsConfigs/ImmuneAffectorConfig")]
	[System.Serializable]
	[SerializeConfigInfo("Аффектор который снимает аффекторы взависимости от тэга")]
	public class ImmuneAffectorConfig : AffectorConfig
	{
		/// <summary>
		/// The field is named AffectorTag, like its element type, and is separate from the
		/// inherited AffectorTags, which tag this affector itself.
		/// </summary>
		[SerializeField]
		[SerializeFieldName("AffectorTagImmune", "Тэги по которым будут сняты аффекторы")]
		public AffectorTag[] AffectorTag;
		
		protected override IAffector CreateAffector(IGameObject target)
		{
			return new ImmuneAffector(this);
		}
	}
}
