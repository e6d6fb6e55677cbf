/*
 * Affector whose start, update and dispose hooks are all empty; its constructor only forwards the
 * config.
 */
namespace Core.Shared.GameLogic.GameObjects
{
	using Core.Visual;
	using Core.Visual.Particles;
	using UnityEngine;

	public class TongueAffector : BaseAffector<TongueAffectorConfig>
	{
		public TongueAffector(TongueAffectorConfig config) : base(config)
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
