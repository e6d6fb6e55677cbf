/*
 * Throws a grenade along a curved path from its owner to a target or to a point ahead, then
 * damages enemies near where it stops. Initialize picks the end point and builds a matrix that
 * maps the unit space of XCurve, YCurve and ZCurve onto the segment from the owner to that point.
 * LateUpdate samples the curves by elapsed time and moves the grenade there. Explode runs when the
 * flight time runs out or when the grenade touches anything other than its owner; it deactivates
 * the object, damages enemies within damageRange among the targets in TutorialTargetingController,
 * and raises OnDestroy with the final position.
 */
using System;
using Core.Configs.TargetingSystem;
using Core.Shared;
using Core.Shared.TargetingSystem;
using Core.Shared.GameLogic.Aspects;
using Core.Shared.GameLogic.GameObjects;
using UnityEngine;

namespace ClientSideTutorials.Scripts.Skills
{
    public partial class TutorialFireGrenadeBehaviour : MonoBehaviour
    {
        [SerializeField] private float damage = 80;
        /// <summary>
        /// Acts as the flight duration in seconds rather than a speed: Factor divides elapsed time
        /// by it.
        /// </summary>
        [SerializeField] private float speed = 5;
        [SerializeField] private float maxRange = 4;
        [SerializeField] private float damageRange = 4;
        [SerializeField] private Vector3 offset;
        
        private IGameObject owner;

        public bool IsEnabled { get; private set; }

        /// <summary>
        /// Raised with the explosion point when the grenade explodes.
        /// </summary>
        public event Action<Vector3> OnDestroy;

        private Matrix4x4 transformationMatrix = Matrix4x4.identity;
        
        private float currentSpeed;
        private const float MaxFactorValue = 1f;

        [SerializeField]
        public AnimationCurve XCurve;
        [SerializeField]
        public AnimationCurve YCurve;
        [SerializeField]
        public AnimationCurve ZCurve;
        
        private float startTime;
        /// <summary>
        /// Flight progress from 0 to 1; with speed 5, two seconds after launch it is 0.4, and from
        /// five seconds on it stays at 1.
        /// </summary>
        public float Factor
        {
            get { return Mathf.Clamp01((Time.time - startTime) / speed); }
        }

        public void Initialize(IGameObject newOwner, TargetingConfig targetingConfig)
        {
            IsEnabled = true;
            owner = newOwner;            
            transform.position = newOwner.Position + offset;

            var target = targetingConfig.FindTargetForTutorial(owner,
                owner.GetActiveAspect<IFaceDirectionAspect>().FaceDirection, targetingConfig.SearchRange.BaseValue);
            Vector3 point = transform.position;

            if (target != null)
            {
                point = target.Target.Position;
                float distance = Vector3.Distance(point, transform.position);
                currentSpeed = distance;
                currentSpeed = speed;
            }
            else
            {
                Vector3 dir = owner.GetActiveAspect<IFaceDirectionAspect>().FaceDirection;
                // A zero facing falls back to world forward so the throw still has a direction;
                // the end point is then maxRange times the facing from the spawn point.
                if (dir == Vector3.zero)
                {
                    dir = new Vector3(0, 0, 1);
                }
                point = dir * maxRange + transform.position;
                currentSpeed = speed;
            }

            startTime = Time.time;
            // The path is built from the owner's position, not from the offset spawn position.
            CalculateMatrix(point, owner.Position);

            gameObject.SetActive(true);
        }

        public static IGameObject GetTarget(IGameObject owner, TargetingConfig targetingConfig)
        {
            var target = targetingConfig.FindTargetForTutorial(owner,
                owner.GetActiveAspect<IFaceDirectionAspect>().FaceDirection, targetingConfig.SearchRange.BaseValue);
            return target?.Target;
        }

        /// <summary>
        /// Translates to startPoint, turns local z toward destination and scales uniformly by the
        /// distance; e.g. start (0,0,0) and destination (0,0,4) map curve value (0, 0.5, 1) to (0,
        /// 2, 4), so ZCurve going 0 to 1 spans the throw and YCurve sets an arc height relative to
        /// its length.
        /// </summary>
        private void CalculateMatrix(Vector3 destination, Vector3 startPoint)
        {
            Vector3 direction = (destination - startPoint);
            Vector3 normalize = direction.normalized;
            transformationMatrix.SetTRS(startPoint, Quaternion.LookRotation(normalize),
                Vector3.one * direction.magnitude);
        }
        
        public Vector3 Evaluate(float time)
        {
            return new Vector3(XCurve.Evaluate(time), YCurve.Evaluate(time), ZCurve.Evaluate(time));
        }
        
        protected void LateUpdate()
        {
            if (!IsEnabled) return;
            float factor = Factor;
            Vector3 position = Evaluate(factor);
            transform.position = transformationMatrix.MultiplyPoint3x4(position);
            // Explodes on the frame Factor reaches 1, after moving to the curve's end.
            if (factor >= MaxFactorValue)
            {
                Explode();
            }
        }
        
        private void OnTriggerEnter(Collider other)
        {
            // Only the owner's own object is ignored; any other collider ends the flight early.
            if (other.gameObject == owner.gameObject)
                return;
            
            Explode();
        }

        private void Explode()
        {
            IsEnabled = false;
            gameObject.SetActive(false);

            foreach (var target in ClientSideTutorials.Scripts.Tutorial.TutorialTargetingController.Instance.GetTargets)
            {
                // Walks each list from the last index down, so removing the current entry while
                // dealing damage does not skip the next one.
                for (int i = target.Value.Count - 1; i >= 0; i--)
                {
                    TryDamageTarget(target.Value[i]);
                }
            }

            // Read after deactivation; the position is where the grenade stopped.
            OnDestroy?.Invoke(transform.position);
        }

        private void TryDamageTarget(IGameObject target)
        {
            if (target.Equals(owner)) return;
            
            var team = target.GetActiveAspect<ITeamAspect>();
            if (team is null
                || team.Team == owner.GetActiveAspect<ITeamAspect>().Team)
            {
                return;
            }
            
            // Distance is measured from the grenade's final position.
            if (MathHelper.IsPointOutsideDistance(transform.position, target.Position, damageRange)) return;

            var health = target.GetActiveAspect<IHealthAspect>();
            if (health is null)
            {
                return;
            }
            
            health.DealDamage(damage);
        }
    }
}
