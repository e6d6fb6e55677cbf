/*
 * Config with no settings beyond AffectorConfig. CreateAffector builds the nested private
 * EffectAffector, which other code sees only as IAffector.
 */
using UnityEngine;

namespace Core.Shared.GameLogic.GameObjects
{
	[CreateAssetMenu(fileName = "EffectAffector", menuName = "Configs/AffectorsConfigs/Other/EffectAffector")]
	[System.Serializable]
	public class EffectAffectorConfig : AffectorConfig
	{
		protected override IAffector CreateAffector(IGameObject owner)
		{
			return new EffectAffector(this);
		}
		
		/// <summary>
		/// Private and nested, so this config's CreateAffector is the only place that can construct
		/// it.
		/// </summary>
		private class EffectAffector : BaseAffector<EffectAffectorConfig>
		{
			public EffectAffector(EffectAffectorConfig config) : base(config)
			{
				
			}

			protected override void CustomStart()
			{
				
			}

			protected override void CustomDispose()						
			{
				
			}

			protected override void CustomUpdate()
			{
				
			}
		}
	}
}
