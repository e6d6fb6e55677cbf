
/*
 * Draws a line from the caster's shot point to the owner's collider centre for a limited time.
 * CustomStart spawns the trace effect and sets both line ends, CustomUpdate counts LifeTimeLine
 * down and destroys the effect when it runs out, and CustomDispose destroys the effect if it still
 * exists. Nothing is spawned when there is no caster.
 */
namespace Core.Shared.GameLogic.GameObjects
{
	using Core.Visual.Particles;
	using UnityEngine;

	public class TongueVisualAffector : BaseAffector<TongueVisualAffectorConfig>
	{
		private IGameObject Owner;
		private LineRenderer lineRenderer = null;
		private IParticleObject particleObject;
    	private float remainingTime;
		private int count;

		public TongueVisualAffector(TongueVisualAffectorConfig config, IGameObject owner) : base(config)
		{
			this.Owner = owner;
			remainingTime = config.LifeTimeLine;
		}

		protected override void CustomStart()
		{
			if (Caster == null)
				return;

            particleObject = Config.TracePrefab.SimpleCreateParticleObject(Caster.Collider.bounds.center, Caster.GetRotationSmart(), -1);
			lineRenderer = particleObject.gameObject.GetComponentInChildren<LineRenderer>();
			var shootPosition = Config.Offset.CalculateOffcet(Caster, Caster.GetDirectionSmart());
			// Both ends are set once here, so the line does not follow later movement of the
			// caster or the owner.
			lineRenderer.SetPosition(0, shootPosition);
			lineRenderer.SetPosition(1, Owner.Collider.bounds.center);
		}

		protected override void CustomUpdate()
		{
			// Once time runs out the effect is destroyed once and the field is cleared so later
			// updates and dispose skip it.
			if(remainingTime < 0)
            {
				if (particleObject == null) return;
				particleObject.Destroy();
				particleObject = null;
				return;
            }
			remainingTime -= Time.deltaTime;
		}
		protected override void CustomDispose()
		{
			if (particleObject == null)
				return;
			particleObject.Destroy();
		}
	}
}
