using UnityEngine;

namespace Core.Visual.Guns.GunTraces
{
    /// <summary>
    /// Базовый объект, используемый в GunBulletTracesController для трейсов пуль.
    /// Этот объект является гейм объектом, будет уничтожен при смерти игрока соответственно.
    /// </summary>
    public abstract class BaseTraceObject : Core.Factories.SimpleVisualGameObject
    {
        protected BaseTraceObject()
        { }

        /// <summary>
        /// Places the trace between the two points as it is spawned.
        /// </summary>
        public abstract void Initialize(Vector3 startPos, Vector3 endPos);
    }
    
    /// <summary>
    /// Базовый объект, используемый в GunBulletTracesController для трейсов пуль.
    /// </summary>
    public class BulletTraceObject : BaseTraceObject
    {
        [SerializeField] public Vector2 TraceSpeed;
        protected float Speed;
        protected float Dist;    // пролетаемая дистанция трейсера

        public BulletTraceObject()
        { }

        public override void Initialize(Vector3 startPos, Vector3 endPos)        // спавнится трейс
        {
            transform.position = startPos;

            var vec = endPos - startPos;
            transform.forward = vec;
            Dist = vec.magnitude;
            Speed = CalculateTraceSpeed();
        }

        protected void Update()                                                  // по трейсу пролетает залп
        {
            var shift = Speed * Time.deltaTime;
            transform.position += transform.forward * shift;

            Dist -= shift;
            // Flies forward until the distance measured at spawn is used up, then returns to the
            // factory cache.
            if (Dist < 0)                                                        // если пролетел, то сдохни
                Client.Game.GameObjectFactory.SendToCache(this);
        }

        /// <summary>
        /// A uniform random speed between TraceSpeed.x and TraceSpeed.y; with (50, 70) and a value
        /// of 0.5 it gives 60.
        /// </summary>
        protected float CalculateTraceSpeed()
        {
            return TraceSpeed.x + UnityEngine.Random.value * (TraceSpeed.y - TraceSpeed.x);
        }
    }
}
