/*
 * Draws a tracer as a two-point LineRenderer and sends itself back to the object factory's cache
 * once its lifetime has run out.
 */
using UnityEngine;

namespace Core.Visual.Guns.GunTraces
{
    public class LineTraceObject : BaseTraceObject
    {
        [SerializeField]
        [Tooltip("Лайн рендер которому будт устанавливаться начальная и конечная точки")]
        private LineRenderer lineRenderer;

        [Tooltip("Время жизни данного трейла")]
        [SerializeField]
        private float lifeTime = 0.3f;

        private float remainingTime;

        public override void Initialize(Vector3 startPos, Vector3 endPos)
        {
            lineRenderer.SetPosition(0, startPos);
            lineRenderer.SetPosition(1, endPos);
            // Resetting the countdown here lets a cached object be reused, because each Initialize
            // restarts its lifetime.
            remainingTime = lifeTime;
        }

        protected void Update()
        {
            // The object goes back to the cache on the first frame the countdown drops below zero,
            // so it stays a little longer than lifeTime.
            if (remainingTime < 0)
            {
                Client.Game.GameObjectFactory.SendToCache(this);
                return;
            }
            remainingTime -= Time.deltaTime;
        }
    }
}
