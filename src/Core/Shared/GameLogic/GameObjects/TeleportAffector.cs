/*
 * Affector whose start, update and dispose hooks are all empty; its constructor only passes the
 * config to the base class.
 */
namespace Core.Shared.GameLogic.GameObjects
{
#pragma warning disable 0414

	public class TeleportAffector : BaseAffector<TeleportAffectorConfig>
	{
		private float preTimeTeleport = 0;
		private bool isTeleport = false;

		public TeleportAffector(TeleportAffectorConfig config) : base(config)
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
